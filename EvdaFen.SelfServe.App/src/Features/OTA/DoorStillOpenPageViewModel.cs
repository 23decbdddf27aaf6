/*
 * Shows an error-styled header saying the door is still open, and offers a command that tells the
 * OTA manager passed in through Init to continue opening.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows.OTA;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class DoorStillOpenPageViewModel : OtaViewModelBase
    {
        private IOtaManager _otaManager { get; set; }
        private ICommand _continueCommand;
        public ICommand ContinueCommand
        {
            get => _continueCommand;
            set => _continueCommand = value;
        }

        public DoorStillOpenPageViewModel()
        {
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderText = Resources.OTA_DoorStillOpen;
            // The lambda reads the field when the command executes, so Init must have stored the
            // manager before the command runs.
            ContinueCommand = CommandFactory.Create(() => _otaManager.ContinueOpening());
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            _otaManager = (IOtaManager)initData;
        }
    }
}
