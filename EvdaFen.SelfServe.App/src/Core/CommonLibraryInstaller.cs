/*
 * Builds the app's dependency-injection setup as an Autofac module. It maps interfaces to
 * implementations, scans this assembly for view models, task runners and locker callbacks, and
 * chooses which concrete class each consumer gets where several classes share one interface.
 * Registrations without SingleInstance give a new object on every resolution. The singletons, such
 * as the logger, the fast cache, the database connection, the configuration and the application
 * controller, hold state shared across the app. Order matters: when a service is registered more
 * than once, Autofac's default for it is the last registration, while an IEnumerable resolution
 * returns all of them.
 */
using System;
using System.Linq;
using System.Reflection;
using Autofac;
using Xamarin.Forms;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common.AppLockAccess;
using EvdaFen.SelfServe.App.Common.Caching;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Config.Toggles;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.DevModeControlToggleData;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Common.Services.LockSimulatorConfigurationData;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Common.Services.TokenData;
using EvdaFen.SelfServe.App.Common.Services.UserInfo;
using EvdaFen.SelfServe.App.Common.Services.UserPreferenceData;
using EvdaFen.SelfServe.App.Common.Utils;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Features.Deliveries.Services;
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Features.DynamicCollections;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using EvdaFen.SelfServe.App.Features.Home;
using EvdaFen.SelfServe.App.Features.LockerDoors.ActivityRecording;
using EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement;
using EvdaFen.SelfServe.App.Features.LockerDoors.LockerStateRecording;
using EvdaFen.SelfServe.App.Features.ReturnLabels;
using EvdaFen.SelfServe.App.Features.Returns;
using EvdaFen.SelfServe.App.Features.SignIn;
using EvdaFen.SelfServe.App.Features.SiteDetails;
using EvdaFen.SelfServe.App.Features.SiteLookup;
using EvdaFen.SelfServe.App.Features.UserProfile;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.SelfServe.App.Permissions;
using EvdaFen.SelfServe.App.Security;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Services.RemoteDataRetrieval;
using EvdaFen.SelfServe.App.Tasks;
using EvdaFen.SelfServe.App.Tasks.RetrieveConfig;
using EvdaFen.SelfServe.App.Tasks.ScanLock;
using EvdaFen.SelfServe.App.Tasks.UpdateLockerState;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows;
using EvdaFen.SelfServe.App.Workflows.OTA;
using EvdaFen.SelfServe.App.XamarinEssentials;
using EvdaFen.SelfServe.Common.Services;
using EvdaFen.AppLockAccess;
using EvdaFen.SelfServe.Collection;
using EvdaFen.SelfServe.ReturnConditioning;

namespace EvdaFen.SelfServe.App.Core
{
    public class CommonLibraryInstaller : Autofac.Module
    {
        /// <summary>
        /// Autofac calls Load with the builder this module was added to. The lines here only
        /// describe how to create objects; nothing is constructed until something is resolved from
        /// the built container.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            // The toggle classes are registered per dependency, so each consumer receives its own
            // toggle object.
            builder.RegisterType<FeatureToggles>().As<IFeatureToggles>();
            builder.RegisterType<ReturnsToggles>().As<IReturnsToggles>();
            builder.RegisterType<MultiSizeDoorsToggles>().As<IMultiSizeDoorsToggles>();
            builder.RegisterType<ReopenLockersToggles>().As<IReopenLockersToggles>();
            builder.RegisterType<PickUpMyDeliveryToggles>().As<IPickUpMyDeliveryToggles>();
            // Registers every ViewModelBase subclass in this assembly as its own concrete type, so
            // pages resolve view models by class. Settable properties with resolvable types are
            // filled in after construction. Later explicit registrations of the same type, such as
            // SignInViewModel's, become the default because Autofac uses the last one.
            builder.RegisterAssemblyTypes(ThisAssembly).Where(t => t.IsAssignableTo<ViewModelBase>()).AsSelf().PropertiesAutowired();
            // IsInNamespace also matches sub-namespaces, so runners under Tasks.ScanLock or
            // Tasks.UpdateLockerState are included. A class is picked only if its name ends in
            // "TaskRunner", and the scan registers it under its own type only.
            builder.RegisterAssemblyTypes(ThisAssembly).Where(t => t.IsInNamespace("EvdaFen.SelfServe.App.Tasks") && t.Name.EndsWith("TaskRunner")).AsSelf().PropertiesAutowired();
            // These three runners are registered again so they can also be resolved by interface.
            // Unlike the scan above, these registrations do not autowire properties.
            builder.RegisterType<LockScanTaskRunner>().As<ILockScanTaskRunner>();
            builder.RegisterType<UpdateLockerStateTaskRunner>().As<IUpdateLockerStateTaskRunner>();
            builder.RegisterType<SampleTaskRunner>().As<ISampleTaskRunner>();
            // Each type implementing either callback interface is exposed under all of its
            // interfaces. Resolving an IEnumerable of a callback interface yields every
            // implementation; a single resolution yields the last one registered.
            builder.RegisterAssemblyTypes(ThisAssembly).Where(t => t.IsAssignableTo<IAppLockerActivityCallBack>() || t.IsAssignableTo<ILockerStateCallBack>()).AsImplementedInterfaces().PropertiesAutowired();
            // Hands out the existing Xamarin.Forms messaging center rather than creating one. Code
            // using IMessagingCenter and code using MessagingCenter.Instance therefore talk to the
            // same object.
            builder.RegisterInstance(MessagingCenter.Instance).As<IMessagingCenter>().SingleInstance();
            builder.RegisterType<ApplicationCache>().As<IApplicationCache>();
            // The fast cache is a singleton, so its contents live as long as the container.
            // ApplicationCache above is instead created afresh for each consumer.
            builder.RegisterType<ApplicationFastCache>().As<IApplicationFastCache>().SingleInstance();
            builder.RegisterType<VersionCheckingStrategyProvider>().As<IVersionCheckingStrategyProvider>();
            builder.RegisterType<DateTimeService>().As<IDateTimeService>();
            builder.RegisterType<OtaDeliveryInfoService>().As<IOtaDeliveryInfoService>();
            // The plain service is registered only under the key "BasicUserInfoService", so no
            // unkeyed IUserInfoService request receives it directly; it exists to be wrapped by
            // the decorator below.
            builder.RegisterType<UserInfoService>().Named<IUserInfoService>("BasicUserInfoService");
            // Makes the default IUserInfoService a UserInfoServiceWithBackingStore built around
            // the keyed basic service, which is passed as inner. Its other dependencies are
            // resolved from the same context each time a wrapper is created.
            builder.RegisterDecorator<IUserInfoService>(
                (c, inner) => new UserInfoServiceWithBackingStore(
                    c.Resolve<IObjectRepository<UserInfo>>(),
                    c.Resolve<IVersionAndDateStampValidator>(),
                    inner,
                    c.Resolve<IFilePathGenerator>(),
                    c.Resolve<ILogger>(),
                    c.Resolve<IVersionCheckingStrategyProvider>()), "BasicUserInfoService");
            // Each listed type is exposed under every interface it implements, per dependency. If
            // two listed types implement the same interface, the later one in the list is the
            // default for it, and both appear in IEnumerable resolutions.
            builder.RegisterTypes(
                typeof(PersistentAppLockerKeyService),
                typeof(AppLockerKeyService),
                typeof(PersistentReturnLabelListService),
                typeof(PersistentAllDeliveriesService),
                typeof(PersistentLatestDeliveryDetailsService),
                typeof(PackageBarcodeWrapper),
                typeof(HomeMenuOptionFactory),
                typeof(SiteDetailsMenuOptionFactory),
                typeof(HelpSupportMenuOptionFactory),
                typeof(ReturnLabelOrderInstanceService),
                typeof(ReturnLabelOrderingService),
                typeof(DataTransmissionService),
                typeof(ConfigRetrievalService),
                typeof(ClientWrapper),
                typeof(SiteLookupService),
                typeof(PersistentSiteService),
                typeof(AuthenticationService),
                typeof(PageBuilder),
                typeof(CommonNotificationSoundProvider),
                typeof(AppLockerActivityService),
                typeof(VersionAndDateStampValidator),
                typeof(AnalyticsAdapter),
                typeof(PersistentFieldCompanyConfigurationService),
                typeof(PersistentFieldUserAppLockerKeyService),
                typeof(PersistentCarrierFreeDoorKeysService),
                typeof(PersistentDynamicAccessConfigurationService),
                typeof(ModalService),
                typeof(DynamicDoorService),
                typeof(DynamicScanImageService),
                typeof(PersistentDynamicScanImageService),
                typeof(DynamicAccessConfigurationService),
                typeof(LockerInfoService),
                typeof(DynamicDeliveryLockValidator),
                typeof(DynamicOpenOperationService),
                typeof(DynamicConfigureOperationService),
                typeof(LockOpenInstructionService),
                typeof(OpenInstructionValidator),
                typeof(LockEventHandlerService),
                typeof(CollectionCodeConfigurationService))
                .AsImplementedInterfaces();

            builder.RegisterType<PermissionsService>().As<IPermissionsService>();
            builder.RegisterType<SettingsSqlStore>().As<ISettingsStore>();
            builder.RegisterType<SettingsService>().As<ISettingsService>();
            builder.RegisterType<LockerInfoSqlStore>().As<ILockerInfoStore>();
            builder.RegisterType<DevModeControlToggleSqlStore>().As<IDevModeControlToggleStore>();
            builder.RegisterType<UserPreferenceService>().As<IUserPreferenceService>();
            builder.RegisterType<LockSimulatorConfigurationSqlStore>().As<ILockSimulatorConfigurationStore>();
            builder.RegisterType<LockSimulatorConfigurationService>().As<ILockSimulatorConfigurationService>();
            builder.RegisterType<SignInService>().As<ISignInService>();
            builder.RegisterType<LockerStateStore>().As<ILockerStateStore>();
            builder.RegisterType<CacheHelper>().As<ICacheHelper>();
            builder.RegisterType<CachedDeliveryInfoService>().As<IDeliveryInfoService>();
            builder.RegisterType<NavigationService>().As<INavigationService>();
            builder.RegisterType<MainThreadService>().As<IMainThreadService>();
            builder.RegisterType<StringHasher>().As<IHashStrings>();
            builder.RegisterType<FileEditor>().As<IFileEditor>();

            builder.RegisterType<LockController>().As<ILockController>();
            builder.RegisterType<LockProcessor>().As<ILockProcessor>();
            builder.RegisterType<LockScanner>().As<ILockScanner>();
            builder.RegisterType<HelpSupportManager>().As<IHelpSupportManager>();
            // Both OtaManager and JobBasedManager claim IOtaManager, so a plain IOtaManager
            // dependency gets JobBasedManager, the later registration. AsSelf lets the consumers
            // below ask for one specific manager by its concrete type.
            builder.RegisterType<OtaManager>().As<IOtaManager>().AsSelf();
            builder.RegisterType<JobBasedManager>().As<IOtaManager>().AsSelf();
            // Keyed only, so the demo manager is never the default. It is reached only by
            // resolving IOtaManager with the key "OtaDemoManager".
            builder.RegisterType<OtaDemoManager>().Named<IOtaManager>("OtaDemoManager");
            // A constructor parameter of type IOtaManager is filled with OtaManager instead of the
            // default JobBasedManager; all other parameters resolve normally.
            builder.RegisterType<SignInViewModel>().WithParameter((pi, ctx) => pi.ParameterType == typeof(IOtaManager), (pi, ctx) => ctx.Resolve<OtaManager>()).PropertiesAutowired();
            // CollectionManager is given the job-based manager explicitly, so its choice does not
            // depend on the order of the two IOtaManager registrations above.
            builder.RegisterType<CollectionManager>().WithParameter((pi, ctx) => pi.ParameterType == typeof(IOtaManager), (pi, ctx) => ctx.Resolve<JobBasedManager>()).PropertiesAutowired().As<ICollectionManager>();
            builder.RegisterType<PickUpMyDeliveryManager>().As<IPickUpMyDeliveryManager>();
            // Keyed like the OTA demo manager, so the default IPickUpMyDeliveryManager stays
            // PickUpMyDeliveryManager.
            builder.RegisterType<PickUpMyDeliveryDemoManager>().Named<IPickUpMyDeliveryManager>("PickUpMyDeliveryDemoManager");
            builder.RegisterType<ReopenLockerManager>().As<IReopenLockerManager>();
            builder.RegisterType<CollectionCodeReopenLockerManager>().As<ICollectionCodeReopenLockerManager>();
            builder.RegisterType<CollectionCodeSingleReopenLockerManager>().As<ICollectionCodeSingleReopenLockerManager>();
            // As with the OTA managers, the later CollectionsLockerSearchManager becomes the
            // default ILockerSearchManager, and AsSelf lets consumers select either one by type.
            builder.RegisterType<BaseLockerSearchManager>().As<ILockerSearchManager>().AsSelf();
            builder.RegisterType<CollectionsLockerSearchManager>().As<ILockerSearchManager>().AsSelf();
            // Every LockerSearchBaseViewModel subclass receives BaseLockerSearchManager for its
            // ILockerSearchManager parameter rather than the default collections manager.
            builder.RegisterAssemblyTypes(ThisAssembly).Where(t => t.IsAssignableTo<LockerSearchBaseViewModel>()).WithParameter((pi, ctx) => pi.ParameterType == typeof(ILockerSearchManager), (pi, ctx) => ctx.Resolve<BaseLockerSearchManager>()).PropertiesAutowired();
            // Registered after the scan above, so if this view model also matches the scan, this
            // registration is the one used and it receives the collections search manager instead.
            builder.RegisterType<CollectionsLockerSearchViewModel>().WithParameter((pi, ctx) => pi.ParameterType == typeof(ILockerSearchManager), (pi, ctx) => ctx.Resolve<CollectionsLockerSearchManager>()).PropertiesAutowired();
            // Dynamic returns are wired to the base search manager rather than the default
            // collections manager.
            builder.RegisterType<DynamicReturnsManager>().WithParameter((pi, ctx) => pi.ParameterType == typeof(ILockerSearchManager), (pi, ctx) => ctx.Resolve<BaseLockerSearchManager>()).As<IDynamicReturnsManager>().PropertiesAutowired();
            builder.RegisterType<FileSystemBasedFilePathGenerator>().As<IFilePathGenerator>();
            // A single tracker is shared by every consumer for the container's lifetime.
            builder.RegisterType<DelegateTracker>().As<IDelegateTracker>().SingleInstance();
            // The collection and return-conditioning instance services are singletons, so every
            // consumer works with the same service object and whatever state it holds.
            builder.RegisterType<CollectionInstanceService>().As<IInstanceService<CollectionInstance>>().SingleInstance();
            builder.RegisterType<ConnectivityService>().As<IConnectivityService>();
            builder.RegisterType<ReturnItemsConditioningInstanceService>().As<IInstanceService<ReturnItemsConditioningInstance>>().SingleInstance();
            builder.RegisterType<ReturnItemsConditioningValidatorService>().As<IReturnItemsConditioningValidatorService>();
            builder.RegisterType<FileArchiveService>().As<IFileArchiveService>();
            builder.RegisterType<OtherLockerBanksService>().As<IOtherLockerBanksService>();
            // Registered only as its concrete type, so consumers must depend on EventManager
            // itself; all of them share the one instance.
            builder.RegisterType<EventManager>().SingleInstance();
            // Open generic registration: each closed IObjectRepository<T> gets one
            // ObjectRepository<T> for the container. For example, IObjectRepository<UserInfo>,
            // used by the user-info decorator, is one shared object, while a different T gets its
            // own.
            builder.RegisterGeneric(typeof(ObjectRepository<>)).As(
                typeof(IObjectRepository<>)).SingleInstance();

            builder.RegisterType<AppLockerActivitySqlService>().As(typeof(IAppLockerActivityHandler));
            // The locker-state handler is a singleton, unlike the activity handler above, which is
            // created per dependency.
            builder.RegisterType<LockerStateService>().As(typeof(ILockerStateHandler)).SingleInstance();
            builder.RegisterType<AppLockDiscoveryService>().As(typeof(IAppLockDiscoveryService));
            // One application controller for the whole app; the alias among the usings selects the
            // Common.Services interface.
            builder.RegisterType<ApplicationController>().As(typeof(IApplicationController)).SingleInstance();
            builder.RegisterType<AppCenterAnalyticsSink>().As(typeof(IAnalyticsSink)).SingleInstance();
            builder.RegisterType<AppModeService>().As(typeof(IAppModeService));
            builder.RegisterType<ReturnsLockerSearchService>().As<IReturnsLockerSearchService>();
            builder.RegisterType<LockerSearchService>().As<ILockerSearchService>();
            builder.RegisterType<ReturnsLockerSelectorService>().As<IReturnsLockerSelectorService>();
            builder.RegisterType<OtaEncryptionService>().As<IOtaEncryptionService>();
            builder.RegisterType<ReturnsLockerActivitySqlService>().As<IReturnsLockerActivityService>();
            builder.RegisterType<TimerService>().As<ITimerService>();
            builder.RegisterType<ErrorReportingService>().As<IErrorReportingService>();

            builder.RegisterType<XamarinLauncher>().As(typeof(IXamarinLauncher));
            // One logger and one persisted config for the whole app, over the folders the
            // platform gives.
            builder.RegisterType<FileLogger>().As<ILogger>().SingleInstance();
            // The persisted config is read by the configuration factory below, so both see the
            // same single object.
            builder.RegisterType<PersistentConfigService>().As<IPersistentConfigService>().SingleInstance();
            builder.RegisterType<BackgroundTaskStarter>().As<IBackgroundTaskStarter>().SingleInstance();
            // Lock discovery scans through the lock simulator while it is on, else the device's
            // adapter, which the platform registers as IBleAdapter.
            builder.RegisterType<BleAdapterResolver>().As<IBleAdapterResolver>();
            // The lock manager resolver is kept for the app's lifetime, while BleAdapterResolver
            // above is created per request.
            builder.RegisterType<LockManagerResolver>().As<ILockManagerResolver>().SingleInstance();
            builder.RegisterType<SQLiteDatabaseConnectionProvider>().As<ISQLiteDatabaseConnectionProvider>();
            // The connection is opened and its tables are built on the first resolution only.
            // Every later ISQLiteConnectionWrapper shares that connection, so the provider is only
            // called for that first one.
            builder.Register(c => c.Resolve<ISQLiteDatabaseConnectionProvider>().DbConnection().BuildTables()).As<ISQLiteConnectionWrapper>().SingleInstance();
            // Builds the app configuration once, since the registration is a singleton. Because
            // the lambda is typed as AppConfigurationBase, it is exposed under the interfaces that
            // class implements, not as AppConfigurationBase itself.
            builder.Register<AppConfigurationBase>(c =>
            {
                var modeService = c.Resolve<IAppModeService>();
                // Config is null when nothing has been saved; the mode service then keeps whatever
                // values it already has.
                var persistentConfig = c.Resolve<IPersistentConfigService>().Config;

                if (persistentConfig != null)
                {
                    // Stored values are applied before the mode is read below, so a saved mode and
                    // environment decide which configuration is returned.
                    modeService.SetMode(persistentConfig.Mode);
                    modeService.SetEnvironment(persistentConfig.Environment);
                    // The flag is cleared only after both setters have run, so restoring the
                    // stored values leaves it unset.
                    modeService.ClearConfigChangedFlag();
                }

                // Production mode returns the production configuration whatever environment is
                // set.
                if (modeService.GetMode() == AppMode.Production)
                {
                    return new ProductionConfiguration();
                }
                // For example, a mode other than Production with environment Qa returns
                // QaConfiguration. Any EnvType value not listed falls through to
                // ProductionConfiguration.
                switch (modeService.GetEnvironment())
                {
                    case EnvType.SsApiMock:
                        return new SsApiMockConfiguration();
                    case EnvType.Ci:
                        return new CiConfiguration();
                    case EnvType.Testing:
                        return new TestingConfiguration();
                    case EnvType.Qa:
                        return new QaConfiguration();
                    case EnvType.Uat:
                        return new UatConfiguration();
                    case EnvType.PreProd:
                        return new PreProdConfiguration();
                    case EnvType.Production:
                    default:
                        return new ProductionConfiguration();
                }
            }).AsImplementedInterfaces().SingleInstance();
            // Pulls the remote-data registrations from another Autofac module into this same
            // container.
            builder.RegisterModule<RemoteDataComponentInstaller>();
            builder.RegisterType<TokenSqlStore>().As<ITokenStore>();
            builder.RegisterType<DoorHistoryStore>().As<IDoorHistoryStore>();
            builder.RegisterType<UserPreferenceSqlStore>().As<IUserPreferenceStore>();
        }
    }
}
