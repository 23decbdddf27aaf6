using System;
using System.IO;
using Autofac;
using EvdaFen.AppLockAccess;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Storage;
using EvdaFen.Konnect.Testing;
using EvdaFen.SelfServe.App;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.PlatformInterfaces;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Core;
using EvdaFen.SelfServe.App.Permissions;
using EvdaFen.SelfServe.Host;
using MonkeyCache;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace EvdaFen.Tests.App
{
    /// <summary>
    /// Files the app keeps (user, keys, deliveries and the like) in one folder.
    /// </summary>
    internal class FilePathGenerator : IFilePathGenerator
    {
        private readonly string _folder;

        public FilePathGenerator(string folder)
        {
            _folder = folder;
        }

        public string Generate(string id) => Path.Combine(_folder, id + ".json");
    }

    /// <summary>
    /// The app's container as CommonLibraryInstaller builds it, with the few services the phone's
    /// platform gives (its folders, here a temporary one; app version; cache barrel; lock storage,
    /// log and device; Bluetooth available), in Demo mode against the mock API. It becomes
    /// App.Container, as the host makes it.
    /// </summary>
    public sealed class AppContainer : ILogFolderLocationProvider, IDatabaseFolderLocationProvider, IPersistentConfigFolderLocationProvider,
        IAppVersionProvider, IBleScanningPrerequisites, IBleAvailabilityService, IDisposable
    {
        public AppContainer()
        {
            Folder = Directory.CreateTempSubdirectory("evdafen-app-").FullName;
            File.WriteAllText(Path.Combine(Folder, PersistentConfigService.FileName),
                JsonConvert.SerializeObject(new PersistentConfig { Mode = SelfServe.App.Common.Services.AppMode.Demo, Environment = SelfServe.App.Common.Services.EnvType.SsApiMock }));

            var builder = new ContainerBuilder();
            builder.RegisterModule<CommonLibraryInstaller>();
            builder.RegisterInstance(this).As(typeof(ILogFolderLocationProvider), typeof(IDatabaseFolderLocationProvider), typeof(IPersistentConfigFolderLocationProvider),
                typeof(IAppVersionProvider), typeof(IBleScanningPrerequisites), typeof(IBleAvailabilityService)).ExternallyOwned();
            builder.RegisterInstance(new PhoneStorage(Folder)).As<IStorage>();
            builder.RegisterType<LibraryDevice>().As<IDevice>();
            builder.RegisterInstance(Barrel.Create(Path.Combine(Folder, "barrel"))).As<IBarrel>();
            builder.RegisterType<TestLogger>().As<ILog>();
            // The app's files go in the phone's documents folder; here, the temporary one.
            builder.RegisterInstance<IFilePathGenerator>(new FilePathGenerator(Folder));

            Container = builder.Build();
            SelfServe.App.App.Container = Container;
            Container.Resolve<ILogger>().Initialise();

            // The refresh sets the app's theme, so an application must be current.
            Application.Current ??= new Application();
        }

        /// <summary>
        /// Xamarin.Forms runs on the stand-in phone, as in the host; the test keeps its own
        /// synchronization context.
        /// </summary>
        static AppContainer()
        {
            var testContext = System.Threading.SynchronizationContext.Current;
            Phone.PhonePlatform.Init();
            System.Threading.SynchronizationContext.SetSynchronizationContext(testContext);
        }

        public string Folder { get; }

        public IContainer Container { get; }

        public T Resolve<T>() => Container.Resolve<T>();

        public string GetFolderLocation() => Folder;

        public string[] GetOldPaths() => new string[0];

        public string Version => "1.0.0";

        public string Build => "1";

        public void EnsureAllPrerequisitesAreMet()
        {
        }

        public System.Threading.Tasks.Task<bool> CheckBleAvailability() => System.Threading.Tasks.Task.FromResult(true);

        public void Dispose()
        {
            Container.Resolve<ILogger>().Close();
            Container.Resolve<EvdaFen.SelfServe.App.Common.Data.SQLitePersistence.ISQLiteConnectionWrapper>().Close();
            Container.Dispose();
            Directory.Delete(Folder, true);
        }
    }
}
