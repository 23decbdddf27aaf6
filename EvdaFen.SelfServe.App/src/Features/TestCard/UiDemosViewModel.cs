/*
 * Backs a test screen of demo entry points: the constructor binds five commands, three of which
 * look up a workflow manager in the app's Autofac container and start it in demo form, while two
 * push pages made by the injected page builder. Lookups run inside each command when it fires, not
 * at construction.
 */
using Autofac;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using EvdaFen.SelfServe.App.Workflows.OTA;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    public class UiDemosViewModel : SecureViewModelBase
    {
        public UiDemosViewModel(IPageBuilder pageBuilder, INavigationService navigationService)
        {
            DropOffMyReturnDemoCommand = CommandFactory.Create(() => DropOffMyReturnDemo());
            // The demo manager is picked by string key, so a key that matches no registration
            // makes Autofac throw when the command fires.
            PickUpMyDeliveryDemoCommand = CommandFactory.Create(() => { App.Container.ResolveNamed<IPickUpMyDeliveryManager>("PickUpMyDeliveryDemoManager").StartAsync(); });
            OtaCollectionDemoCommand = CommandFactory.Create(() => App.Container.ResolveNamed<IOtaManager>("OtaDemoManager").Start());
            ScanSpikeCommand = CommandFactory.Create(() => navigationService.PushAsync(pageBuilder.ScanSpike()));
            UiDemoCommand = CommandFactory.Create(() => navigationService.PushAsync(pageBuilder.UiDemo()));
        }

        private void DropOffMyReturnDemo()
        {
            var dynamicReturnsManager = App.Container.Resolve<IDynamicReturnsManager>();
            // DemoMode is set before Start so the flag is already in place when the workflow
            // begins.
            dynamicReturnsManager.DemoMode = true;
            dynamicReturnsManager.Start();
        }

        public ICommand DropOffMyReturnDemoCommand { get; set; }

        public ICommand PickUpMyDeliveryDemoCommand { get; set; }

        public ICommand OtaCollectionDemoCommand { get; set; }

        public ICommand ScanSpikeCommand { get; set; }

        public ICommand UiDemoCommand { get; set; }
    }
}
