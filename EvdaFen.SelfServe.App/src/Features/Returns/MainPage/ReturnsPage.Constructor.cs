/*
 * Sets up the returns page: it loads the XAML layout, binds it to its view model, sets the row
 * template for the return item list and registers the returns services. When the base page asks
 * for UI wiring, it builds a step state detector and a page director over the named header, body
 * and button elements. It then adds the barcode rewind transitions to that director.
 */
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    public partial class ReturnsPage : ExtendedContentPage<ReturnsPageViewModel>
    {
        public ReturnsPage()
        {
            // This must run first so that named XAML elements such as ReturnItemList exist before
            // the template is assigned.
            InitializeComponent();

            BindingContext = ViewModel;
            // Each return item is shown through the row built in ReturnsPage.ItemCell.cs.
            ReturnItemList.ItemTemplate = new DataTemplate(CreateReturnItemCell);

            MarkPageReadyForLoad();

            ServiceRegister.AppBootstrapper.RegisterReturnsContainer();
        }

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

            // Because the director is passed by reference, this call may replace the variable, and
            // the transitions below go to whatever instance it leaves.
            InitializePageDirectorFor(ref pageDirector);

            //add look up transitions to the page director
            var lexicon = new DefaultLexicon();

            // The lexicon created just above is handed to the rewind director together with the
            // view model recorded in PageInformation.
            var barcodeRewindDirector = new ReturnsBarcodeRewindDirector(PageInformation.AssociatedViewModel, lexicon);

            pageDirector.AddTransitionsFor(ref barcodeRewindDirector);
        }
    }
}
