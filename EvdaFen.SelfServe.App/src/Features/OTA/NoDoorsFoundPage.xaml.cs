/*
 * Page that loads its XAML, binds to the base class's view model, and blocks the hardware back
 * button.
 */
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Workflows.OTA;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public partial class NoDoorsFoundPage : ExtendedContentPage<NoDoorsFoundPageViewModel>
    {
        public NoDoorsFoundPage(IOtaManager otaManager) : base(otaManager)
        {
            InitializeComponent();

            BindingContext = ViewModel;
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the user cannot leave this page that
        /// way.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;
    }
}
