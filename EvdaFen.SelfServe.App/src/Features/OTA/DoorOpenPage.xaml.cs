/*
 * Page that binds its XAML to the base class's ViewModel and ignores hardware back presses.
 */
using EvdaFen.SelfServe.App.Pages;

using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public partial class DoorOpenPage : ExtendedContentPage<DoorOpenPageViewModel>
    {
        public DoorOpenPage(object initData) : base(initData)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms the press is handled, so the page is not popped.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Do not allow hardware back buttons
            return true;
        }
    }
}
