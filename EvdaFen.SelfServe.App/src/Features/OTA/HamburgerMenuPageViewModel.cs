/*
 * Backs the flyout menu with three commands built in the constructor: closing the flyout,
 * broadcasting a help-and-support request, and closing the flyout before asking the OTA manager to
 * reopen previous lockers. The manager is not injected but arrives later as the init data, so the
 * reopen command depends on Init having run first.
 */
using Autofac;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Simulator;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows.OTA;
using MvvmHelpers;
using Newtonsoft.Json;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class HamburgerMenuPageViewModel : ViewModelBase
    {
        #region Properties
        public ICommand CloseCommand { get; set; }
        public ICommand HelpAndSupportCommand { get; set; }

        public ICommand ReopenLockersCommand { get; set; }

        /// <summary>
        /// Set only in Init and null until then, so ReopenLockersCommand must not run before Init.
        /// </summary>
        IOtaManager _otaManager { get; set; }

        #endregion

        #region Constructor

        public HamburgerMenuPageViewModel(INavigationService navigationService, IPageBuilder pageBuilder, IMessagingCenter messagingCenter)
        {

            CloseCommand = new Command(() => {
                navigationService.ToggleFlyoutState(false);
            });

            HelpAndSupportCommand = new Command(() => {

                var message = new Common.Messages.HelpSupportInitialise();
                // Subscribers receive this only if they register for the same message type and the
                // same key.
                messagingCenter.Send(message, "HelpSupportInitialise");
            });

            ReopenLockersCommand = new Command(() => {
                navigationService.ToggleFlyoutState(false);
                // The flyout is closed before the reopen flow starts.
                _otaManager.StartReopeningPreviousLockers();
            });

        }

        #endregion

        #region Public Methods
        public override void Init(object initData)
        {
            base.Init(initData);
            // A direct cast: init data of any other type throws InvalidCastException, and null
            // leaves the manager unset.
            _otaManager = (IOtaManager)initData;
        }
        #endregion
    }
}
