using EvdaFen.SelfServe.App.Common.Configuration;
using EvdaFen.SelfServe.App.Common.Features.Returns.Returns.MainPage;
using EvdaFen.SelfServe.App.Common.Lexicon;
using EvdaFen.SelfServe.App.Common.Navigation;
using EvdaFen.SelfServe.App.Common.Navigation.Directors;
using EvdaFen.SelfServe.App.Common.Notification;
using EvdaFen.SelfServe.App.Common.Notification.Toast;
using EvdaFen.SelfServe.App.Common.Selfie;
using EvdaFen.SelfServe.App.Common.Selfie.Preview;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Shared.Diagnostics.Logging;
using EvdaFen.SelfServe.App.Features.Returns.EnterAccessPin;
using EvdaFen.SelfServe.App.Features.Returns.Help;
using EvdaFen.SelfServe.App.Features.Returns.NextAction.DeviceError;
using EvdaFen.SelfServe.App.Features.Returns.NextAction.EnterShippingLabel;
using EvdaFen.SelfServe.App.Features.Returns.NextAction.FoundUnits;
using EvdaFen.SelfServe.App.Features.Returns.NextAction.Processing;
using EvdaFen.SelfServe.App.Features.Returns.TakeSelfieVerification;
using EvdaFen.SelfServe.App.Navigation;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Shared;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnsPage : ExtendedContentPage<ReturnsPageViewModel>
    {
        /// <summary>
        /// Builds the returns page, then registers the returns services, so the services are set up
        /// each time this page is constructed.
        /// </summary>
        public ReturnsPage()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so the named XAML elements it may rely on already
            // exist.
            MarkPageReadyForLoad();

            // Runs last in the constructor, after the page has been marked ready for load.
            ServiceRegister.AppBootstrapper.RegisterReturnsContainer();
        }

        /// <summary>
        /// Wires the XAML controls to the view model through a page director that drives progress,
        /// header, body, action, exit and help for each step.
        /// </summary>
        public override void RegisterUIToViewModelFunctionality()
        {
            //stateful detector
            PageStateDetector pageStateDetector = new PageStateDetector(ref returnsPageSteps);
            //page director
            ReturnsPageDirector pageDirector = new ReturnsPageDirector(returnsPageViewModel, 
                                                                        pageImageView, 
                                                                        pageProgressBar, 
                                                                        pageHeaderLabel, 
                                                                        pageSubHeaderLabel, 
                                                                        pageContentBody, 
                                                                        pageContentActionContent,
                                                                        pageActionButton, 
                                                                        pageExitButton,
                                                                        pageHelpButton,
                                                                        pageStateDetector);

            // Runs before any transitions are added, so the director is set up before the barcode
            // rewind director is attached.
            InitializePageDirectorFor(ref pageDirector);

            //add look up transitions to the page director
            var lexicon = new DefaultLexicon();

            // Uses the page's associated view model, with a fresh lexicon, to step back through
            // scanned barcodes.
            var barcodeRewindDirector = new ReturnsBarcodeRewindDirector(PageInformation.AssociatedViewModel, lexicon);

            pageDirector.AddTransitionsFor(ref barcodeRewindDirector);
        }
    }
}
