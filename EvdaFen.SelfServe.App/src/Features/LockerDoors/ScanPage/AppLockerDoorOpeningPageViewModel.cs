/*
 * View model for the page that scans for app locker doors, built on LockerSearchBaseViewModel. It
 * starts a scan as soon as it is initialised. When the scan finishes, it sets the display mode
 * from the flags the base class exposes. Bluetooth being unavailable or a scan error gives the
 * error mode, rented doors give the doors-found mode, and anything else gives the no-doors mode.
 * Selecting a door in the list only clears the selection.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows.Input;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using EvdaFen.SelfServe.App.Common.Logging;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.ScanPage
{
    public class AppLockerDoorOpeningPageViewModel : LockerSearchBaseViewModel
    {
        private EvdaFen.SelfServe.App.Core.Menus.MultiStageSelectLabelOption _selectedLockerDoor;
        private ICommand _doorListItemSelectedCommand;

        public EvdaFen.SelfServe.App.Core.Menus.MultiStageSelectLabelOption SelectedLockerDoor
        {
            get => _selectedLockerDoor;
            set => SetProperty(ref _selectedLockerDoor, value);
        }

        public ICommand DoorListItemSelectedCommand
        {
            get => _doorListItemSelectedCommand;
            set => SetProperty(ref _doorListItemSelectedCommand, value);
        }

        public AppLockerDoorOpeningPageViewModel(
            IMessagingCenter messagingCenter,
            ILockController lockController,
            ILockerSearchManager lockerSearchManager,
            INavigationService navigationService
        ) : base(messagingCenter, lockController, lockerSearchManager, navigationService)
        {
            // The command is typed to the list item option, so a tapped item reaches
            // LockerDoorSelected directly.
            DoorListItemSelectedCommand = CommandFactory.Create<EvdaFen.SelfServe.App.Core.Menus.MultiStageSelectLabelOption>(LockerDoorSelected);
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // The scan is started only after base.Init has run, so the base state it relies on is
            // set up first.
            StartScanCommand.Execute(null);
        }

        protected override void UpdateDoorFoundFlag()
        {
            // True only when the scan raised no error and found no rented doors. For example, no
            // error and no rented doors gives true, while an error gives false whether or not
            // doors were found.
            NoDoorsDetected = !ErrorWhileScanning && !RentedDoorsFound;
        }

        protected override async Task ScanHasCompleted()
        {
            // this point is the scan has completed, but no search has been triggered
            if (BluetoothIsNotAvailable)
            {
                DisplayMode = LockerSearchDisplayMode.ErrorWhileScanning;
                return;
            }

            if (ErrorWhileScanning)
            {
                DisplayMode = LockerSearchDisplayMode.ErrorWhileScanning;
                return;
            }

            SetPageHeaderDefaults();

            if (RentedDoorsFound)
            {
                DisplayMode = LockerSearchDisplayMode.DoorsFound;
            }
            else if (NoDoorsDetected)
            {
                DisplayMode = LockerSearchDisplayMode.NoDoorsDetected;
            }
            else
            {
                // Whenever no rented doors were found, both remaining branches end in
                // NoDoorsDetected, so the else branch gives the same result as the one above it.
                DisplayMode = LockerSearchDisplayMode.NoDoorsDetected;
            }
            // With no other awaits in the method, this yield is what makes the method give up
            // control before it completes.
            await Task.Yield();
        }

        /// <summary>
        /// A null item is ignored. Otherwise the selection is reset to null, and the chosen option
        /// is not used for anything else.
        /// </summary>
        private void LockerDoorSelected(EvdaFen.SelfServe.App.Core.Menus.MultiStageSelectLabelOption selectedItem)
        {
            if (selectedItem == null)
                return;
            SelectedLockerDoor = null;
        }
    }
}
