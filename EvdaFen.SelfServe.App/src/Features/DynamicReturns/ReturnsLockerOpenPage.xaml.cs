/*
 * Code-behind for a page that takes a SuitableLockerFoundResult, hands it to the base page as init
 * data, binds the view model and blocks back navigation.
 */
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public partial class ReturnsLockerOpenPage : ExtendedContentPage<ReturnsLockerOpenPageViewModel>
    {
        public ReturnsLockerOpenPage(SuitableLockerFoundResult suitableLockerFound) : base(suitableLockerFound)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Returning true means the hardware back press cannot leave this page.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;
    }
}
