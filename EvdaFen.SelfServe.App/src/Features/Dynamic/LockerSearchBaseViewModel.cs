/*
 * Drives a locker door search page. It scans for nearby locks, turns each rented, accessible lock
 * into a door option, sorts and groups those options for display, and lets the user open one door
 * at a time. The lock layer is reached only through messaging-center messages, and each
 * subscription removes itself when its first message arrives. Scan results and lock open or close
 * events that arrive while the page is hidden are held in ProcessScan, LockedOpened and
 * LockClosed, then applied in OnAppearing. Derived classes supply ScanHasCompleted and may
 * override how the found-door flags are computed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using EvdaFen.AppLockAccess;
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Core.Menus;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows;
using EvdaFen.SelfServe.Core;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using static EvdaFen.SelfServe.App.Controls.PageHeaderControl;

namespace EvdaFen.SelfServe.App.Features.Dynamic {
    public class LockerSearchBaseViewModel : SecureViewModelBase {
        private readonly IMessagingCenter _messagingCenter;
        protected readonly ILockController _lockController;
        private readonly ILockerSearchManager _lockerSearchManager;
        /// <summary>
        /// True when no door opening is pending or open. It starts true, OpenSelectedDoor clears
        /// it, and a LockClosed message or a failed open result sets it back; HandleDoorTapped
        /// refuses new openings while it is false.
        /// </summary>
        protected bool _allDoorsClosed;
        /// <summary>
        /// Flat list of options built during a scan. It is null until InitialiseScan replaces it
        /// with an empty list, FoundRentedLock appends to it, and OnScanCompleted groups it into
        /// DoorOptionsGrouped.
        /// </summary>
        private IList<DoorMultiStageSelectLabelOption> _doorOptions;
        private static string ClassName => "[LockerSearchBaseViewModel]";
        protected bool BluetoothIsNotAvailable { get; set; }
        protected bool ErrorWhileScanning { get; private set; }
        protected bool NoDoorsDetected { get; set; }
        /// <summary>
        /// When true, FoundRentedLock sorts doors into "my default door" and "other" groups instead
        /// of a single available-doors group.
        /// </summary>
        protected bool ShowDefaultDoor { get; set; }
        public ICommand StartScanCommand { get; set; }

        private ICommand _doorListDoorTappedCommand;
        public ICommand DoorListDoorTappedCommand {
            get => _doorListDoorTappedCommand;
            set => SetProperty(ref _doorListDoorTappedCommand, value);
        }

        private LockerSearchDisplayMode _displayMode;
        public LockerSearchDisplayMode DisplayMode {
            get => _displayMode;
            set => SetProperty(ref _displayMode, value);
        }

        private bool _rentedDoorsFound;
        public bool RentedDoorsFound {
            get => _rentedDoorsFound;
            set => SetProperty(ref _rentedDoorsFound, value);
        }

        private bool _deliveryDoorFound;
        public bool DeliveryDoorFound {
            get => _deliveryDoorFound;
            set => SetProperty(ref _deliveryDoorFound, value);
        }

        private bool _returnDoorAvailable;
        public bool ReturnDoorAvailable {
            get => _returnDoorAvailable;
            set => SetProperty(ref _returnDoorAvailable, value);
        }

        private ObservableCollection<Grouping<string, DoorMultiStageSelectLabelOption>> _doorOptionsGrouped;
        public ObservableCollection<Grouping<string, DoorMultiStageSelectLabelOption>> DoorOptionsGrouped {
            get => _doorOptionsGrouped;
            set {
                SetProperty(ref _doorOptionsGrouped, value);
                // RentedDoorsFound tracks the new collection, so the setter needs a non-null value
                // because Any() is called on it.
                RentedDoorsFound = DoorOptionsGrouped.Any();
            }
        }

        private string _pageHeaderTitle;
        public string PageHeaderTitle {
            get => _pageHeaderTitle;
            set => SetProperty(ref _pageHeaderTitle, value);
        }

        private bool _containsReturnDoorFound;
        public bool ContainsReturnDoorFound {
            get => _containsReturnDoorFound;
            set => SetProperty(ref _containsReturnDoorFound, value);
        }

        private Icons _pageHeaderIcon = Icons.InformationBlue;
        public Icons PageHeaderIcon {
            get => _pageHeaderIcon;
            set => SetProperty(ref _pageHeaderIcon, value);
        }
        /// <summary>
        /// Starts true, so results that arrive before the first OnAppearing are applied at once
        /// rather than deferred.
        /// </summary>
        private bool IsVisible { get; set; } = true;
        public object RefreshLock = new object();


        public LockerSearchBaseViewModel(IMessagingCenter messagingCenter, ILockController lockContoller, ILockerSearchManager lockerSearchManager
            , INavigationService navigationService) {
            _messagingCenter = messagingCenter;
            _lockController = lockContoller;
            _lockerSearchManager = lockerSearchManager;
            _allDoorsClosed = true;
            ShowDefaultDoor = false;
            // Cancel pops the page, a door tap goes through HandleDoorTapped, and StartScanCommand
            // runs the full scan sequence.
            CancelCommand = new AsyncCommand(navigationService.PopAsync);
            DoorListDoorTappedCommand = new Command<DoorMultiStageSelectLabelOption>(HandleDoorTapped);
            StartScanCommand = new AsyncCommand(StartScanningForDoors);
        }


        /// <summary>
        /// Registers handlers for the next LockOpened and LockClosed messages. Each handler
        /// unsubscribes itself before acting, so only the first message of each type after a
        /// registration is handled, and HandleDoorTapped must register again on each tap.
        /// </summary>
        private void Subscribe() {
            var methodId = $"{ClassName}.[Subscribe]";
            _messagingCenter.Subscribe<LockOpened>(this, nameof(LockOpened),
                message => {
                    Logger.LogDebug($"{methodId} Subscription for [{nameof(LockOpened)}] invoked for message id {message.Guid}.");
                    Logger.LogDebug($"{methodId} Unsubscribing from LockOpened message");
                    _messagingCenter.Unsubscribe<LockOpened>(this, nameof(LockOpened));
                    HandleLockOpened(message.LockId);
                });
            _messagingCenter.Subscribe<LockClosed>(this, nameof(LockClosed),
                message => {
                    Logger.LogDebug($"{methodId} Subscription for [{nameof(LockClosed)}] invoked for message id {message.Guid}.");
                    Logger.LogDebug($"{methodId} Unsubscribing from LockClosed message");
                    _messagingCenter.Unsubscribe<LockClosed>(this, nameof(LockClosed));
                    HandleLockClosed(message.LockId);
                });
        }

        /// <summary>
        /// Deferred work for a hidden page: ProcessScan marks a finished scan whose grouping has
        /// not run yet, and the two nullable ids hold the last lock opened or closed while hidden.
        /// </summary>
        private bool ProcessScan { get; set; }
        private int? LockedOpened { get; set; }
        private int? LockClosed { get; set; }

        public override async void OnAppearing() {
            base.OnAppearing();
            IsVisible = true;
            // ProcessScan is cleared here, so a held scan result is applied only once.
            if (ProcessScan) {
                ProcessScan = false;
                await OnScanCompleted();
            }
            // Opened is replayed before closed. A door that opened and then closed while the page
            // was hidden therefore ends up showing as closed and unselected.
            if (LockedOpened != null) {
                ProcessLockOpened(LockedOpened.GetValueOrDefault());
            }
            if (LockClosed != null) {
                ProcessLockClosed(LockClosed.GetValueOrDefault());
            }
            // Both ids are cleared whether or not they were set, so each event is replayed at most
            // once.
            LockedOpened = null;
            LockClosed = null;
        }

        public override void OnDisappearing() {
            base.OnDisappearing();
            IsVisible = false;
            Logger.LogDebug($"{GetType().Name} - dissappearing so unsubscribing from LockClosed");
        }

        private async Task InitialiseScan() {
            var methodId = $"{ClassName}.[InitialiseScan]";
            Logger.LogDebug($"{methodId} - Scanning for doors");
            SetDoorScanningDisplay();
            await Task.Delay(500); //Required to allow time for App Lock Permissions pop up to be shown. If we don't wait we receive a System.ObjectDisposedException: Cannot access a disposed object
            // The list is reset after the delay. HandleCompleteScan's handler appends to it, so it
            // must exist before a FindNearbyLocksComplete message can arrive.
            _doorOptions = new List<DoorMultiStageSelectLabelOption>();
        }

        public async Task StartScanningForDoors() {
            var methodId = $"{ClassName}.[StartScanningForDoors]";
            try {
                // The order matters. The scanning display and the empty list are set up first,
                // then the completion handler is subscribed, and only then does the scan start, so
                // its completion message cannot arrive unheard.
                await InitialiseScan();
                HandleCompleteScan();
                await _lockerSearchManager.StartScanningAsync();
            }
            catch (Exception e) {
                Logger.LogError($"{methodId} - Error encountered during initial door scanning\n{e.Message}");
                SetErrorDisplay();
                await ScanHasCompleted();
            }
        }

        private void HandleCompleteScan() {
            var methodId = $"{ClassName}.[HandleCompleteScan]";
            // One-shot completion handler. It unsubscribes first, then checks for Bluetooth being
            // unavailable, then for a null Locks, and only after both checks passes builds the
            // door options.
            _messagingCenter.Subscribe<FindNearbyLocksComplete>(this, nameof(FindNearbyLocksComplete), async message => {
                Logger.LogDebug($"{methodId} Subscription for [{nameof(FindNearbyLocksComplete)}] invoked for message id {message.Guid}.");
                Logger.LogDebug($"{methodId} Unsubscribing from FindNearbyLocksComplete message");
                _messagingCenter.Unsubscribe<FindNearbyLocksComplete>(this, nameof(FindNearbyLocksComplete));
                if (message.Result == FindNearbyLocksComplete.FindLocksResult.Unavailable) {
                    Logger.LogError($"{GetType().Name} - Unable to scan for doors - bluetooth not available");
                    SetBluetoothErrorDisplay();
                    await ScanHasCompleted();
                    return;
                }
                Logger.LogDebug($"{methodId} - Handling FindNearbyLocksComplete");
                if (_lockController.Locks == null) {
                    Logger.LogError($"{methodId} - Error encountered during door scanning");
                    SetErrorDisplay();
                    await ScanHasCompleted();
                    return;
                }
                // Computed once before the loop, so every door is grouped using the same answer
                // about whether a default door exists.
                var foundDefaultDoor = _lockController.Locks.RentedAccessible.Where(x => x.IsDefaultDoor)
                                                        .Any();
                foreach (var rentedLock in _lockController.Locks.RentedAccessible){
                    FoundRentedLock(rentedLock, foundDefaultDoor);
                }
                Logger.LogDebug($"{methodId} - Locks Found: {_lockController.Locks.Summary()}");
                // When the page is hidden, the options are already in _doorOptions; only the
                // grouping and flag updates wait for OnAppearing.
                if (!IsVisible)
                    ProcessScan = true;
                else
                    await OnScanCompleted();
            });
        }

        /// <summary>
        /// Each of the three display setters (error, Bluetooth and scanning) resets the same five
        /// flags, so only the flag that matches DisplayMode is left true.
        /// </summary>
        private void SetErrorDisplay() {
            BluetoothIsNotAvailable = false;
            ErrorWhileScanning = true;
            NoDoorsDetected = false;
            DeliveryDoorFound = false;
            ReturnDoorAvailable = false;
            DisplayMode = LockerSearchDisplayMode.ErrorWhileScanning;
            PageHeaderTitle = Resources.AppLockerDoorOpening_ErrorWhileScanning;
            PageHeaderIcon = Icons.Error;
        }
        
        private void SetBluetoothErrorDisplay() {
            BluetoothIsNotAvailable = true;
            ErrorWhileScanning = false;
            NoDoorsDetected = false;
            DeliveryDoorFound = false;
            ReturnDoorAvailable = false;
            DisplayMode = LockerSearchDisplayMode.BluetoothIsNotAvailable;
            PageHeaderTitle = Resources.Dynamic_BluetoothIsNotAvailable;
            PageHeaderIcon = Icons.Error;
        }

        protected void SetDoorScanningDisplay() {
            BluetoothIsNotAvailable = false;
            ErrorWhileScanning = false;
            NoDoorsDetected = false;
            DeliveryDoorFound = false;
            ReturnDoorAvailable = false;
            DisplayMode = LockerSearchDisplayMode.ScanningForDoors;
            PageHeaderTitle = Resources.Dynamic_SearchingForLockers;
            PageHeaderIcon = Icons.InformationBlue;
        }

        private async Task OnScanCompleted() {
            var methodId = $"{ClassName}.[OnScanCompleted]";
            Logger.LogDebug($"{methodId} Entered method");
            // Options are sorted by Id before grouping, and GroupBy keeps that order inside each
            // group; the groups are then ordered by header text. For example, ids 7 (header B), 3
            // (header A) and 5 (header B) give A:[3] followed by B:[5, 7].
            var sortedDoorOptions = _doorOptions
                                    .OrderBy(doorOpt => doorOpt.Id)
                                    .GroupBy(doorOpt => doorOpt.GroupHeader)
                                    .OrderBy(doorGroup => doorGroup.Key)
                                    .Select(doorGroup => new Grouping<string, DoorMultiStageSelectLabelOption>(doorGroup.Key, doorGroup));
            
            // Assigning this also sets RentedDoorsFound, which UpdateDoorFoundFlag reads, so it
            // has to come before the two flag updates.
            DoorOptionsGrouped = new ObservableCollection<Grouping<string, DoorMultiStageSelectLabelOption>>(sortedDoorOptions);
            UpdateDynamicDoorFoundFlags();
            UpdateDoorFoundFlag();
            Logger.LogDebug($"{methodId} - RentedDoorsFound [{RentedDoorsFound}]");
            Logger.LogDebug($"{methodId} - ContainsDeliveryDoorFound [{DeliveryDoorFound}]/[{_lockController.Locks.ContainsDelivery.Count}]");
            Logger.LogDebug($"{methodId} - ContainsReturnDoorFound [{_lockController.Locks.ContainsReturn.Count}]");
            Logger.LogDebug($"{methodId} - AvailableDoorFound [{ReturnDoorAvailable}]/[{_lockController.Locks.AvailableForDynamic.Count}]");
            Logger.LogDebug($"{methodId} - NoDoorsDetected [{NoDoorsDetected}]");
            await ScanHasCompleted();
            Logger.LogDebug($"{methodId} Completed");
        }

        /// <summary>
        /// Final step of every scan path: success, Bluetooth unavailable, null Locks, and a caught
        /// exception. The base version yields and then throws, so a derived class that runs scans
        /// overrides it.
        /// </summary>
        protected virtual async Task ScanHasCompleted() {
            await Task.Yield();
            throw new Exception("should not be here");
        }

        /// <summary>
        /// Header choice: with ShowDefaultDoor false, every door goes under AvailableDoors. With it
        /// true, the default door goes under MyDefaultDoor; if any default door was found, the
        /// others go under OtherAvailableDoors, otherwise they stay under AvailableDoors.
        /// </summary>
        private void FoundRentedLock(RentedDoorScanResult rentedDoorScanResult, bool foundDefaultDoor) {
            var appLock = rentedDoorScanResult.AppLock;
            var groupStr = $"{Resources.AppLockerDoorOpening_AvailableDoors}:";
            if (ShowDefaultDoor) {
                if (foundDefaultDoor) {
                    groupStr = $"{Resources.AppLockerDoorOpening_OtherAvailableDoors}:";
                }
                // Checked after the foundDefaultDoor branch, so it overrides that branch's header
                // for the default door itself.
                if (rentedDoorScanResult.IsDefaultDoor) {
                    groupStr = $"{Resources.AppLockerDoorOpening_MyDefaultDoor}:";
                }
            }
            // The title joins the site's external id and the door number. Index also holds the
            // door number, and Detail starts empty and later receives status text.
            var doorOption = new DoorMultiStageSelectLabelOption {
                Id = appLock.Id,
                Title = $"{rentedDoorScanResult.SiteExternalId} - Door {rentedDoorScanResult.DoorNumber}",
                Detail = string.Empty,
                Index = rentedDoorScanResult.DoorNumber,
                GroupHeader = groupStr,
                AppLock = appLock
            };
            _doorOptions.Add(doorOption);
        }

        /// <summary>
        /// Using ?. together with == true means a null Locks sets all three flags to false rather
        /// than throwing.
        /// </summary>
        protected virtual void UpdateDynamicDoorFoundFlags() {
            DeliveryDoorFound = _lockController.Locks?.ContainsDelivery.Any() == true;
            ReturnDoorAvailable = _lockController.Locks?.AvailableForDynamic.Any() == true;
            ContainsReturnDoorFound = _lockController.Locks?.ContainsReturn.Any() == true;
        }

        protected virtual void UpdateDoorFoundFlag() {
            // True only when there is no rented group, no delivery door and no available return
            // door. ContainsReturnDoorFound does not take part.
            NoDoorsDetected = !RentedDoorsFound && !DeliveryDoorFound && !ReturnDoorAvailable;
        }

        public void OpenSelectedDoor(MultiStageSelectLabelOption ret) {
            // An option with no Id is reset and the user is told they lack access, without
            // _allDoorsClosed being touched.
            if (ret.Id == null) {
                ret.UnSelect();
                ret.ClearDetail();
                Controller.DisplayPopUpMessage("You do not have access to that door");
                return;
            }
            // Only an UnSelected option starts an opening. Any other stage returns without
            // changing anything.
            if (ret.Stage != SelectionStage.UnSelected) {
                return;
            }
            // This blocks further taps in HandleDoorTapped until a LockClosed message or a failed
            // open result sets it back to true.
            _allDoorsClosed = false;
            ret.SelectionInProgress();
            ret.UpdateDetail($"{Resources.AppLockerDoorOpening_Status_DoorOpening}");
            OpenRentedLock(ret.AppLock);
        }

        /// <summary>
        /// Subscribes for the result before sending the request, so a reply raised during Send is
        /// still received. A Success result changes nothing here, because the LockOpened handler
        /// updates the option. Any other result unblocks taps and resets the option named by
        /// message.LockId with a failure detail.
        /// </summary>
        private void OpenRentedLock(AppLockModel appLock) {
            var methodId = $"{ClassName}.[OpenRentedLock]";
            _messagingCenter.Subscribe<OpenRentedLockResult>(this, nameof(OpenRentedLockResult),
                message => {
                    Logger.LogDebug($"{methodId} Subscription for [{nameof(OpenRentedLockResult)}] invoked for message id {message.Guid}.");
                    Logger.LogDebug($"{methodId} Unsubscribing from OpenRentedLockResult message");
                    _messagingCenter.Unsubscribe<OpenRentedLockResult>(this, nameof(OpenRentedLockResult));
                    if (message.Result != OpenRentedLockResult.LockOpenResult.Success) {
                        _allDoorsClosed = true;
                        DoorMultiStageSelectLabelOption doorLabel = FindDoorLabelById(message.LockId);
                        doorLabel?.UnSelect();
                        doorLabel?.UpdateDetail($"{Resources.AppLockerDoorOpening_Status_DoorOpeningFailed}");
                    }
                });
            var request = new OpenRentedLockRequest(appLock.Id);
            Logger.LogDebug($"{methodId} Sending OpenRentedLockRequest ({request.Guid}) message to be handled...");
            _messagingCenter.Send(request, nameof(OpenRentedLockRequest));
        }

        /// <summary>
        /// Re-registers the open and close handlers on every tap, because each one removes itself
        /// after a single message. Opening runs on a thread-pool task; a tap while a door is open
        /// only shows a warning.
        /// </summary>
        private void HandleDoorTapped(DoorMultiStageSelectLabelOption doorLabel) {
            Subscribe();
            if (_allDoorsClosed)
                Task.Run(() => OpenSelectedDoor(doorLabel));
            else
                Controller.DisplayPopUpMessage(Resources.LockerScan_WarnOnMultipleDoorOpenAttempt);
            
        }

        /// <summary>
        /// Any exception raised while recording or applying the update is swallowed.
        /// </summary>
        protected void HandleLockOpened(int lockId) {
            try {
                if (!IsVisible)
                    LockedOpened = lockId;
                else
                    ProcessLockOpened(lockId);
            }
            catch { }
        }

        private void ProcessLockOpened(int lockId) {
            DoorMultiStageSelectLabelOption doorLabel = FindDoorLabelById(lockId);
            doorLabel?.SelectionComplete();
            doorLabel?.UpdateDetail($"{Resources.AppLockerDoorOpening_Status_DoorOpen}");
        }

        private void HandleLockClosed(int lockId) {
            // Cleared before the visibility check, so taps are unblocked as soon as the door
            // closes even while the page is hidden; only the label update is deferred.
            _allDoorsClosed = true;
            try {
                if (IsVisible)
                    ProcessLockClosed(lockId);
                else
                    LockClosed = lockId;
            }
            catch (ObjectDisposedException) { }
        }

        private void ProcessLockClosed(int lockId) {
            DoorMultiStageSelectLabelOption doorLabel = FindDoorLabelById(lockId);
            doorLabel?.UnSelect();
            doorLabel?.UpdateDetail($"{Resources.AppLockerDoorOpening_Status_DoorClosed}");
        }

        /// <summary>
        /// Linear search through every group. It returns null before the first scan or when no
        /// option has the id, and each caller handles that with ?.
        /// </summary>
        private DoorMultiStageSelectLabelOption FindDoorLabelById(long id) {
            if (DoorOptionsGrouped == null)
                return null;
            foreach (var doorOptions in DoorOptionsGrouped) {
                foreach (var doorOption in doorOptions) {
                    if (doorOption.Id == id)
                        return doorOption;
                }
            }
            return null;
        }
        /// <summary>
        /// Reads NoDoorsDetected, so its result matches the current scan only after
        /// UpdateDoorFoundFlag has run for that scan.
        /// </summary>
        protected void SetPageHeaderDefaults() {
            if (NoDoorsDetected) {
                PageHeaderTitle = Resources.Dynamic_NoLockersFound;
                PageHeaderIcon = Icons.Error;
                return;
            }
            PageHeaderTitle = Resources.Dynamic_LockersFound;
            PageHeaderIcon = Icons.InformationBlue;
        }
    }
}
