using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Common.Services;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LockerFoundMsdPage : ExtendedContentPage<LockerFoundMsdPageViewModel>
    {
        public LockerFoundMsdPage() : base()
        {
            InitializeComponent();

            // Bindings in the XAML, such as PageTitle, OpenDoorCommand and CancelCommand, resolve
            // against the view model set here.
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Do nothing. The physical button therefore will not go backwards i.e. a behaviour deemed unwanted in Regulated Flows.
            return true;
        }

    }
}
