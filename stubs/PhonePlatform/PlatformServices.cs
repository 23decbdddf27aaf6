// Stand-in for Xamarin.Forms' Android platform services (Forms.Init's IPlatformServices, DeviceInfo,
// Ticker and system resources): what Xamarin.Forms asks of the phone, answered off the phone.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// Xamarin.Forms' platform services on the text phone: the main loop, timers, named sizes,
    /// assemblies, streams and storage.
    /// </summary>
    internal sealed class PlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly MainLoop _loop;
        private readonly ConcurrentDictionary<Timer, bool> _timers = new ConcurrentDictionary<Timer, bool>();

        public PlatformServices(MainLoop loop)
        {
            _loop = loop;
        }

        public bool IsInvokeRequired => !_loop.IsMainThread;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            _loop.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new LoopTicker(_loop);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return Hex(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        }

        public string GetMD5Hash(string input)
        {
            return Hex(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        }

        /// <summary>The font sizes of Android's named sizes, in device-independent units.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        /// <summary>The text screen has no system colours.</summary>
        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return Http.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new UserStore();
        }

        public void OpenUriAction(Uri uri)
        {
            PhonePlatform.Print("(the phone opens " + uri + ")");
        }

        /// <summary>Runs the callback on the main loop after each interval while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _loop.Post(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    _timers.TryRemove(timer, out bool _);
                    timer.Dispose();
                }
            }, false), null, Timeout.Infinite, Timeout.Infinite);
            // A timer that nothing holds may be collected before it fires.
            _timers[timer] = true;
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            PhonePlatform.Quit();
        }

        /// <summary>Nothing is drawn, so nothing has a native size.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(Size.Zero);
        }

        private static string Hex(byte[] bytes)
        {
            return Convert.ToHexString(bytes).ToLowerInvariant();
        }
    }

    /// <summary>Animation ticks, about 60 a second, run on the main loop.</summary>
    internal sealed class LoopTicker : Ticker
    {
        private readonly MainLoop _loop;
        private Timer _timer;

        public LoopTicker(MainLoop loop)
        {
            _loop = loop;
        }

        protected override void EnableTimer()
        {
            _timer = new Timer(_ => _loop.Post(() => SendSignals(), false), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>A phone screen of 1080 x 2340 pixels at 2.75 pixels a unit, upright.</summary>
    internal sealed class PhoneDeviceInfo : DeviceInfo
    {
        public PhoneDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 2340);

        public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 2340 / ScalingFactor);

        public override double ScalingFactor => 2.75;
    }

    /// <summary>The platform's own resources (Application asks for them); the text screen adds none.</summary>
    internal sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    /// <summary>The app's isolated storage (UriImageSource's cache), in .NET's per-user store.</summary>
    internal sealed class UserStore : IIsolatedStorageFile
    {
        private readonly IsolatedStorageFile _store = IsolatedStorageFile.GetUserStoreForAssembly();

        public Task CreateDirectoryAsync(string path)
        {
            _store.CreateDirectory(path);
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(_store.DirectoryExists(path));
        }

        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(_store.FileExists(path));
        }

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(_store.GetLastWriteTime(path));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return Task.FromResult<Stream>(_store.OpenFile(path, mode, access));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(_store.OpenFile(path, mode, access, share));
        }
    }
}
