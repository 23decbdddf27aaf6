using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Events;
using EvdaFen.SelfServe.App.Common.AppLockAccess;
using EvdaFen.SelfServe.App.Common.Core.BarcodeScanning;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    /// <summary>
    /// The "scan for locks" test page: lists the locks a scan finds, with the keys the embedded
    /// key store holds for them, and opens the lock QA page for a tapped lock. A lock not seen in
    /// the latest scan stays listed as offline.
    /// </summary>
    public class LockSetupModel : SecureViewModelBase
    {
        /// <summary>
        /// This is used for the full scan and for the single-lock scan alike.
        /// </summary>
        private const int ScanSeconds = 10;

        private readonly LockManagerEventWrapper _lockManager;
        private readonly INavigationService _navigationService;
        private readonly IMainThreadService _mainThreadService;
        private readonly ICaptureBarcodeData2 _captureBarcodeData;
        /// <summary>
        /// Created here rather than injected, so every instance reads the same embedded keys.
        /// </summary>
        private readonly ILockKeyStore _keyStore = new EmbeddedResourceKeyStore();
        private bool _scanning;

        public ObservableCollection<ExtendedLockInfo> Items { get; } = new ObservableCollection<ExtendedLockInfo>();

        private ExtendedLockInfo _selectedLock;
        public ExtendedLockInfo SelectedLock
        {
            get => _selectedLock;
            set => SetProperty(ref _selectedLock, value);
        }

        private string _scanButtonText = "Scan";
        public string ScanButtonText
        {
            get => _scanButtonText;
            set => SetProperty(ref _scanButtonText, value);
        }

        private string _statusLabelText;
        public string StatusLabelText
        {
            get => _statusLabelText;
            set => SetProperty(ref _statusLabelText, value);
        }

        public ICommand LockScanCommand { get; }
        public ICommand QRCodeCommand { get; }
        public ICommand ItemTappedCommand { get; }

        public LockSetupModel(
            ILockManagerResolver lockManagerResolver,
            INavigationService navigationService,
            IMainThreadService mainThreadService,
            ICaptureBarcodeData2 captureBarcodeData)
        {
            _lockManager = lockManagerResolver.GetLockManager();
            _navigationService = navigationService;
            _mainThreadService = mainThreadService;
            _captureBarcodeData = captureBarcodeData;

            // The lock manager's events are marshalled to the main thread because their handlers
            // change Items and bound text.
            _lockManager.OnStartScan += (s, e) => _mainThreadService.RunOnMainThread(ScanStarted);
            _lockManager.OnStopScan += (s, e) => _mainThreadService.RunOnMainThread(ScanStopped);
            _lockManager.OnLockFound += (s, e) => _mainThreadService.RunOnMainThread(() => LockSeen(e.LockInfo));
            _lockManager.OnLockUpdated += (s, e) => _mainThreadService.RunOnMainThread(() => LockSeen(e.LockInfo));

            LockScanCommand = CommandFactory.Create(ToggleScan);
            QRCodeCommand = new AsyncCommand(ScanForLockFromCode);
            ItemTappedCommand = CommandFactory.Create<ExtendedLockInfo>(ItemTapped);
        }

        private void ToggleScan()
        {
            // _scanning changes only when the start and stop events arrive. A second tap before
            // OnStartScan calls StartScan again.
            if (_scanning)
            {
                _lockManager.StopScan();
            }
            else
            {
                _lockManager.StartScan(ScanSeconds);
            }
        }

        /// <summary>
        /// Reads a lock id from a scanned label and looks for that lock alone.
        /// </summary>
        private async System.Threading.Tasks.Task ScanForLockFromCode()
        {
            var capture = await _captureBarcodeData.CaptureSingleGenericBarcode("Scan the lock's code");
            if (!capture.HasSucceeded())
            {
                return;
            }

            // The label must parse as an int, for example "1234". Anything else is shown back and
            // nothing is scanned.
            if (!int.TryParse(capture.ParsedOutput, out var lockId))
            {
                StatusLabelText = $"Not a lock id: {capture.ParsedOutput}";
                return;
            }

            StatusLabelText = $"Looking for lock {lockId}";
            // The result is applied on the main thread, since this await may resume elsewhere.
            var lockInfo = await _lockManager.ScanForLock(lockId, ScanSeconds);
            _mainThreadService.RunOnMainThread(() =>
            {
                if (lockInfo == null)
                {
                    StatusLabelText = $"Lock {lockId} not found";
                }
                else
                {
                    LockSeen(lockInfo);
                }
            });
        }

        private void ScanStarted()
        {
            _scanning = true;
            ScanButtonText = "Stop";
            StatusLabelText = "Scanning";
            // Every listed lock is marked offline at the start. Only locks reported during this
            // scan come back online, which keeps unseen locks listed as offline.
            foreach (var item in Items)
            {
                item.IsOnLine = false;
            }
        }

        private void ScanStopped()
        {
            _scanning = false;
            ScanButtonText = "Scan";
            // This counts only locks reported online since the scan started, not every listed
            // lock.
            StatusLabelText = $"{Items.Count(x => x.IsOnLine)} lock(s) found";
        }

        private void LockSeen(LockInfo lockInfo)
        {
            var item = Items.FirstOrDefault(x => x.Id == lockInfo.Id);
            // Keys are looked up once, when a lock is first listed. Later sightings replace only
            // LockInfo.
            if (item == null)
            {
                Items.Add(new ExtendedLockInfo(lockInfo, _keyStore.GetKeys(lockInfo.Id)));
                return;
            }

            item.LockInfo = lockInfo;
            item.IsOnLine = true;
        }

        /// <summary>
        /// Only a lock with keys can be worked on; the scan stops before the QA page opens.
        /// </summary>
        private void ItemTapped(ExtendedLockInfo tappedLock)
        {
            // The selection is cleared on every tap, ignored ones included.
            SelectedLock = null;
            if (tappedLock == null)
            {
                return;
            }

            // A null Keys means the store holds nothing for this lock.
            if (tappedLock.Keys == null)
            {
                StatusLabelText = $"No keys for lock {tappedLock.Id}";
                return;
            }

            // The scan is stopped before the QA page takes over the lock manager. The push is not
            // awaited.
            _lockManager.StopScan();
            _navigationService.PushAsync(new LockPageQa(new ManagerAndLock(_lockManager, tappedLock)));
        }
    }
}
