/*
 * Adds a shell item that builds an AddCollectionDetailsPage from the given OTA manager, then binds
 * a container-resolved view model initialised with that same manager.
 */
using Autofac;
using EvdaFen.SelfServe.App.Workflows.OTA;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public partial class HamburgerMenuPage : Shell
    {
        public HamburgerMenuPage(IOtaManager otaManager)
        {
            InitializeComponent();
            Items.Add(new ShellContent()
            {
                ContentTemplate = new DataTemplate(() =>
                    new AddCollectionDetailsPage(otaManager))
            });
            
            var vm = App.Container.Resolve<HamburgerMenuPageViewModel>();
            vm.Init(otaManager);
            this.BindingContext = vm;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button does
            // nothing here.
            return true;
        }
    }
}
