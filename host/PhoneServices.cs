// Stand-in for the phone's Android head (EvdaFen.Konnect.Android,
// EvdaFen.SelfServe.Droid.Permissions): what it registered in the container, answered on this
// machine.
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Storage;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Core.BarcodeScanning;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.PlatformInterfaces;
using EvdaFen.SelfServe.App.Permissions;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.AppLockAccess;
using MonkeyCache;
using Task = System.Threading.Tasks.Task;
using Phone;

namespace EvdaFen.SelfServe.Host
{
    /// <summary>
    /// Stand-ins for what the phone's head registered: its folders, app version, cache barrel,
    /// storage, device, Konnect log, Bluetooth adapter and availability, camera and map. This
    /// machine is a phone whose Bluetooth radio is missing, so outside the lock simulator the app's
    /// own "Bluetooth is not available" pages follow.
    /// </summary>
    public static class PhoneServices
    {
        public static void Register(ContainerBuilder builder, string dataFolder, string configFolder)
        {
            var folders = new PhoneFolders(dataFolder, configFolder);
            builder.RegisterInstance(folders).As<ILogFolderLocationProvider, IDatabaseFolderLocationProvider, IPersistentConfigFolderLocationProvider>();
            builder.RegisterType<PhoneAppVersion>().As<IAppVersionProvider>();
            builder.RegisterInstance(Barrel.Create(Path.Combine(dataFolder, "cache"))).As<IBarrel>();
            builder.RegisterInstance(new PhoneStorage(Path.Combine(dataFolder, "konnect"))).As<IStorage>();
            builder.RegisterInstance(new PhoneDevice(dataFolder)).As<IDevice>();
            builder.RegisterType<KonnectLog>().As<ILog>().SingleInstance();
            builder.RegisterType<PhoneBleAdapter>().As<IBleAdapter>().SingleInstance();
            builder.RegisterType<PhoneBleAvailability>().As<IBleAvailabilityService, IBleScanningPrerequisites>();
            builder.RegisterType<PhoneCamera>().As<ICaptureBarcodeData2>().SingleInstance();
            builder.RegisterType<PhoneMap>().As<ILaunchTheMap>();
        }
    }

    /// <summary>The log, database and config folders, under the one data folder.</summary>
    public class PhoneFolders : ILogFolderLocationProvider, IDatabaseFolderLocationProvider, IPersistentConfigFolderLocationProvider
    {
        private readonly string _dataFolder;
        private readonly string _configFolder;

        public PhoneFolders(string dataFolder, string configFolder)
        {
            _dataFolder = dataFolder;
            _configFolder = configFolder;
        }

        string ILogFolderLocationProvider.GetFolderLocation() => Directory.CreateDirectory(Path.Combine(_dataFolder, "logs")).FullName;

        string IDatabaseFolderLocationProvider.GetFolderLocation() => Directory.CreateDirectory(Path.Combine(_dataFolder, "database")).FullName;

        string IPersistentConfigFolderLocationProvider.GetFolderLocation() => _configFolder;

        public string[] GetOldPaths() => new string[0];
    }

    /// <summary>The installed app's version: this program's assembly version.</summary>
    public class PhoneAppVersion : IAppVersionProvider
    {
        private static readonly Version AssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;

        public string Version => $"{AssemblyVersion.Major}.{AssemblyVersion.Minor}.{AssemblyVersion.Build}";

        public string Build => AssemblyVersion.Revision.ToString();
    }

    /// <summary>The app-private files that Konnect keeps (lock event journal and the like).</summary>
    public class PhoneStorage : StorageBase, IStorage
    {
        private readonly string _folder;

        public PhoneStorage(string folder)
        {
            _folder = Directory.CreateDirectory(folder).FullName;
        }

        public override void Save(string filename, string contents) => File.WriteAllText(Path.Combine(_folder, filename), contents);

        public override string Load(string filename)
        {
            var path = Path.Combine(_folder, filename);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }

    /// <summary>
    /// The phone itself: an Android device whose id is made once and kept in the data folder,
    /// as an Android id stays with the installed app.
    /// </summary>
    public class PhoneDevice : IDevice
    {
        public PhoneDevice(string dataFolder)
        {
            var idFile = Path.Combine(dataFolder, "device-id");
            if (!File.Exists(idFile))
            {
                File.WriteAllText(idFile, Guid.NewGuid().ToString("N"));
            }

            Uuid = File.ReadAllText(idFile);
        }

        public string Uuid { get; }

        public Platform Platform => Platform.Android;

        public string Manufacturer => "EvdaFen";

        public string Model => "Text phone";

        /// <summary>
        /// The Android SDK level, as the Android head reports it (Build.VERSION.Sdk).
        /// </summary>
        public string Version => "33";

        public DeviceModel DeviceModel => DeviceModel.UnknownAndroid;

        public string SerialNumber => Uuid;

        public bool IsVirtual => true;

        public void EnableLocationServices() => PhonePlatform.Print("[settings] location services are on");
    }

    /// <summary>Konnect's log goes to the app's log file.</summary>
    public class KonnectLog : ILog
    {
        private readonly ILogger _logger;

        public KonnectLog(ILogger logger)
        {
            _logger = logger;
        }

        public void Verbose(string tag, string text) => _logger.LogVerbose($"[{tag}] {text}");

        public void Debug(string tag, string text) => _logger.LogDebug($"[{tag}] {text}");

        public void Info(string tag, string text) => _logger.LogInfo($"[{tag}] {text}");

        public void Warn(string tag, string text) => _logger.LogWarning($"[{tag}] {text}");

        public void Error(string tag, string text) => _logger.LogError($"[{tag}] {text}");
    }

    /// <summary>
    /// The phone's own Bluetooth adapter, on a phone that has no radio: its state is Off, so a scan
    /// is refused as Bluetooth not available.
    /// </summary>
    public class PhoneBleAdapter : BleAdapterBase, IBleAdapter
    {
        private readonly IStorage _storage;

        public PhoneBleAdapter(ILog logger, IStorage storage) : base(logger, storage)
        {
            _storage = storage;
            bleState = BleState.Off;
        }

        public IBleAdapter Create() => new PhoneBleAdapter(logger, _storage);

        public override void DoStartScan() => throw new BluetoothNotAvailableException();

        public override void DoStopScan() => IsScanning = false;

        protected override bool HasAccessToBLEAddresses() => true;
    }

    /// <summary>
    /// Permissions granted and location on, as on a set-up phone: Bluetooth is available when the
    /// adapter that lock discovery uses (the simulator's, or the phone's own) is on.
    /// </summary>
    public class PhoneBleAvailability : IBleAvailabilityService, IBleScanningPrerequisites
    {
        private readonly IBleAdapterResolver _bleAdapterResolver;

        public PhoneBleAvailability(IBleAdapterResolver bleAdapterResolver)
        {
            _bleAdapterResolver = bleAdapterResolver;
        }

        public Task<bool> CheckBleAvailability() => Task.FromResult(_bleAdapterResolver.Resolve()?.GetState() == BleState.On);

        public void EnsureAllPrerequisitesAreMet()
        {
            if (_bleAdapterResolver.Resolve()?.GetState() != BleState.On)
            {
                throw new BluetoothNotAvailableException();
            }
        }
    }

    /// <summary>
    /// The camera: while a capture is open, `scan TEXT` reads the barcode TEXT and `scan` alone
    /// means the user could not scan it, which ends the capture.
    /// </summary>
    public class PhoneCamera : ICaptureBarcodeData2
    {
        public Task ContinuallyCapture1DBarcodes(Action<BarcodeCaptureInstance> onScanAction, string prompt)
        {
            var done = new TaskCompletionSource<bool>();
            Open(prompt, text =>
            {
                var capture = Capture(new PackageBarcodeCaptureInstance(), text);
                onScanAction(capture);
                return capture.CouldNotScan() ? done : null;
            });
            return done.Task;
        }

        public Task<BarcodeCaptureInstance> CaptureSingleGenericBarcode(string prompt)
        {
            var done = new TaskCompletionSource<BarcodeCaptureInstance>();
            Open(prompt, text =>
            {
                done.TrySetResult(Capture(new BasicBarcodeCaptureInstance(), text));
                return done;
            });
            return done.Task;
        }

        public Task ScanSuccess()
        {
            PhonePlatform.Print("[camera] beep: scan accepted");
            return Task.CompletedTask;
        }

        public Task ScanUnsuccessful(string message)
        {
            PhonePlatform.Print($"[camera] scan refused: {message}");
            return Task.CompletedTask;
        }

        private static BarcodeCaptureInstance Capture(BarcodeCaptureInstance capture, string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                capture.DidNotScan(BarcodeScanAttemptResult.CouldNotScan);
            }
            else
            {
                capture.Attempt(text.Trim());
            }

            return capture;
        }

        /// <summary>
        /// Opens the camera with its prompt; each scan goes to onScan, and the capture closes when
        /// onScan hands back the task it has completed.
        /// </summary>
        private static void Open<T>(string prompt, Func<string, TaskCompletionSource<T>> onScan)
        {
            PhonePlatform.Print($"[camera] {prompt} (scan TEXT; scan alone: cannot scan)");
            Action<string> handler = null;
            handler = text =>
            {
                var finished = onScan(text);
                if (finished != null)
                {
                    PhonePlatform.BarcodeScanned -= handler;
                    finished.TrySetResult(default(T));
                }
            };
            PhonePlatform.BarcodeScanned += handler;
        }
    }

    /// <summary>The map app: prints the place it would open.</summary>
    public class PhoneMap : ILaunchTheMap
    {
        public void Launch(double lat, double lon, string label) => PhonePlatform.Print($"[map] {label} at {lat}, {lon}");
    }
}
