/*
 * Code-behind that builds the XAML page, binds it to the view model from the base page and passes
 * its init data to that base.
 */
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public partial class OtherLockerBanksMsdPage : ExtendedContentPage<OtherLockerBanksMsdViewModel>
    {
        public OtherLockerBanksMsdPage(object initData) : base(initData)
        {
            InitializeComponent();
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so it does not leave this page.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;
    }
}
