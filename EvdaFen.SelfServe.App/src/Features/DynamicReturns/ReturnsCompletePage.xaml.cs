/*
 * Code-behind for a page that binds to its view model and keeps the user on screen by ignoring the
 * back button.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public partial class ReturnsCompletePage : ExtendedContentPage<ReturnsCompleteViewModel>
    {
        public ReturnsCompletePage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }
        /// <summary>
        /// True marks the back press as handled, so no pop happens.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;
    }
}
