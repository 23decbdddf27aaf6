/*
 * Boots and drives the Xamarin.Forms app. The constructor sets up localization, logging and
 * message subscriptions. OnStart may wipe caches and tables, imports lock simulator settings,
 * starts crash reporting and the mock API, then shows the refresh data page. Every service is
 * fetched from the static Autofac Container on each access, so Container must be built before App
 * is constructed. Background tasks report back through MessagingCenter messages, which are moved
 * onto the main thread and turned into page changes or into the static events AppDataUpdatedEvent
 * and UserSignedOutEvent. The static ManualRefreshRequestedByUser and OriginalPage carry state
 * from DoRefreshConfig to the refresh completion handler.
 */
using Autofac;
using EvdaFen.Konnect.Testing;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Config.Toggles;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.LockSimulatorConfigurationData;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Core;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Features.SignIn;
using EvdaFen.SelfServe.App.Security;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Themes;
using EvdaFen.SelfServe.App.Workflows;
using EvdaFen.SelfServe.Core.Enums;
using Humanizer;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using SelfServeApiMock;
using Simulator;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

using CommonAppMode = EvdaFen.SelfServe.App.Common.Services.AppMode;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;
using INavigationService = EvdaFen.SelfServe.App.Services.INavigationService;
using Task = System.Threading.Tasks.Task;

namespace EvdaFen.SelfServe.App
{
    public partial class App : Application
    {
        /// <summary>
        /// Prefix for log lines: it yields "[App]", which each method extends to an id such as
        /// "[App].[OnStart]".
        /// </summary>
        private static string ClassName
        {
            get { return "[" + typeof(App).Name + "]"; }
        }

        /// <summary>
        /// Centralized interface for the app
        /// </summary>
        public static IApplicationController Controller => Container.Resolve<IApplicationController>();

        /// <summary>
        /// Like the other service properties here, this resolves from Container on every read; App
        /// caches no service instance itself.
        /// </summary>
        private static INavigationService MyNavigationService => Container.Resolve<INavigationService>();

        private static IMessagingCenter MyMessagingCenter => Container.Resolve<IMessagingCenter>();

        public static ILogger Logger => Container.Resolve<ILogger>();

        /// <summary>
        /// Gets the builder.
        /// </summary>
        /// <value>The builder.</value>
        private static IPageBuilder Builder => Container.Resolve<IPageBuilder>();

        /// <summary>
        /// IOC Container
        /// </summary>
        public static global::Autofac.IContainer Container;

        private static IBackgroundTaskStarter BackgroundTaskStarter => Container.Resolve<IBackgroundTaskStarter>();

        /// <summary>
        /// Gets the feature toggles
        /// </summary>
        public static IFeatureToggles FeatureToggles
        {
            // Falls back to an all-off toggle set when resolution throws for any reason, so
            // callers always get an object. A new fallback instance is returned on each read, so a
            // value assigned to it is not seen by the next read.
            get
            {
                try
                {
                    return Container.Resolve<IFeatureToggles>();
                }
                catch
                {
                    return new FeatureTogglesOff();
                }
            }
        }

        /// <summary>
        /// Same fallback as FeatureToggles: a failed resolution yields a new all-off returns toggle
        /// set on each read.
        /// </summary>
        public static IReturnsToggles ReturnsToggles
        {
            get
            {
                try
                {
                    return Container.Resolve<IReturnsToggles>();
                }
                catch
                {
                    return new ReturnsTogglesOff();
                }
            }
        }

        /// <summary>
        /// Establishes app event handler for on user signed out event
        /// </summary>
        public static event EventHandler UserSignedOutEvent;

        /// <summary>
        /// Establishes app event handler for on app data updated
        /// </summary>
        public static EventHandler<Tasks.RetrieveConfig.ConfigRetrievedEventArgs> AppDataUpdatedEvent;

        /// <summary>
        /// This event is called when the app should notify the user of something
        /// </summary>
        public static event EventHandler<string> NotifyUser;

        /// <summary>
        /// Instance property, unlike most service accessors here, because only the instance message
        /// handlers use it.
        /// </summary>
        private IMainThreadService MyMainThreadService => Container.Resolve<IMainThreadService>();

        /// <summary>
        /// This event is invoked when a barcode can't be scanned.
        /// </summary>
        public static event EventHandler UnableToScanBarcode;

        private static IAnalyticsAdapter AnalyticsAdapter => Container.Resolve<IAnalyticsAdapter>();

        public static Action<EvdaFen.SelfServe.Core.Site> OnUseSelectedSite { get; set; }

        private IAppModeService AppModeService => Container.Resolve<IAppModeService>();

        /// <summary>
        /// True if refresh was requested by the user, otherwise false
        /// </summary>
        public static bool ManualRefreshRequestedByUser { get; set; }

        /// <summary>
        /// Page saved by DoRefreshConfig when the user asks for a refresh, so the refresh
        /// completion handler can return to it. When it is null, that handler shows the home page
        /// instead.
        /// </summary>
        public static Page OriginalPage { get; set; }

        /// <summary>
        /// Set only by StartBleLockSimulator; it is null whenever the lock simulator toggle was off
        /// at the last call.
        /// </summary>
        public static TestBleAdapter TestBleAdapter { get; set; }

        /// <summary>
        /// Each call appends another LegacyTheme dictionary to the application resources; nothing
        /// here removes earlier ones.
        /// </summary>
        public static void SetLegacyTheme()
        {
            Current.Resources.MergedDictionaries.Add(new LegacyTheme());
        }

        /// <summary>
        /// Each call appends another LightTheme dictionary. ShowSignInPage calls this every time it
        /// shows the one-time-access sign-in page.
        /// </summary>
        public static void SetLightTheme()
        {
            Current.Resources.MergedDictionaries.Add(new LightTheme());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="App"/> class.
        /// </summary>
        public App()
        {
            var methodId = ClassName + ".[" + nameof(App) + "]";

            // Must run first so the XAML-declared resources exist before localization and theming
            // touch them.
            InitializeComponent();

            // Localization
            LocalizationResourceManager.Current.Init(global::EvdaFen.SelfServe.App.Resources.ResourceManager);
            
            // Theming
            Current.UserAppTheme = OSAppTheme.Unspecified;

            // Initialises the logger before the first LogDebug below; any earlier log call would
            // go to an uninitialised logger.
            ConfigureLogger();
            Logger.LogDebug(methodId + " App is spinning up");

            // The two static handlers are attached here rather than in OnStart. UnSubscribe
            // detaches the same two.
            AppDataUpdatedEvent += ActionsOnEvents.HandleAppDataUpdated;
            UserSignedOutEvent += ActionsOnEvents.HandleUserSignedOut;
            // The three background-task result subscriptions are made in the constructor, while
            // Subscribe adds three more in OnStart. UnSubscribe removes both sets together.
            HandleReceivedMessages();
        }

        /// <summary>
        /// Routine logic that happens when the app is initialized
        /// </summary>
        protected override void OnStart()
        {
            var methodId = ClassName + ".[" + nameof(OnStart) + "]";
            Logger.LogDebug($"{methodId} Starting Seldavan Mobile App");
            Subscribe();

            // Resets the config-changed flag on every start, before the flush check below.
            AppModeService.ClearConfigChangedFlag();

            // Resolved up front because the service is used both by the non-production import loop
            // and by the selection made just before the simulator starts.
            var lockSimulatorConfigurationService = Container.Resolve<ILockSimulatorConfigurationService>();
            Logger.LogDebug($"{methodId} Checking config to see if caches need flushing");
            // Config can be null. A null config skips the flush, and the null-conditional check
            // further down also skips the simulator import.
            var persistentConfig = Container.Resolve<IPersistentConfigService>().Config;
            if (persistentConfig == null)
            {
                Logger.LogDebug($"{methodId} No config found - not flushing caches");
            }
            else if (persistentConfig.FlushCache)
            {
                Logger.LogDebug($"{methodId} Caches need flushing");
                // Mode and environment are read before the wipe and written back after it, so the
                // choice made before the flush is re-applied.
                var appModeService = Container.Resolve<IAppModeService>();

                var env = appModeService.GetEnvironment();
                var mode = appModeService.GetMode();

                var monkeyCache = Container.Resolve<MonkeyCache.IBarrel>();
                // Empties every entry in the barrel. The count of remaining active keys is logged
                // only as a check and is expected to be zero.
                monkeyCache.EmptyAll();
                Logger.LogDebug(methodId + " Emptied barrel");
                var keys = monkeyCache.GetKeys(MonkeyCache.CacheState.Active);
                Logger.LogDebug($"{methodId} Keys remaining in barrel: [{keys.Count()}]");

                var connection = Container.Resolve<ISQLiteConnectionWrapper>();
                // Dropping and then rebuilding gives empty tables with the full schema. Reversing
                // the order would leave no tables.
                connection.DropTables();
                Logger.LogDebug($"{methodId} Dropped tables");
                connection.BuildTables();
                Logger.LogDebug($"{methodId} Built tables");

                appModeService.SetMode(mode);
                appModeService.SetEnvironment(env);
                appModeService.ClearConfigChangedFlag();
            }
            else
            {
                Logger.LogDebug($"{methodId} Caches do not need flushing");
            }

            // only support bleMock (lock simulator) outside of live
            if (AppModeService.GetEnvironment() != EnvType.Production)
            {
                // Imports only when the persisted config lists at least one simulator
                // configuration; a null config or an empty list skips the import and leaves the
                // toggle untouched.
                if ((persistentConfig?.LockSimulatorConfigurations != null && persistentConfig.LockSimulatorConfigurations.Any()))
                {
                    foreach (var config in persistentConfig.LockSimulatorConfigurations)
                    {
                        // Nulls are omitted and the JSON is indented, so each stored
                        // JsonConfiguration is a readable document of LockConfigurations.
                        JsonSerializerSettings serializerOptions = new JsonSerializerSettings
                        {
                            NullValueHandling = NullValueHandling.Ignore,
                            Formatting = Formatting.Indented
                        };
                        var configuration = new LockSimulatorJsonConfiguration
                        {
                            Name = config.Name,
                            Selected = config.Selected,
                            JsonConfiguration = JsonConvert.SerializeObject(config.LockConfigurations, serializerOptions)
                        };
                        // Store is called once per persisted configuration, in the order they
                        // appear.
                        lockSimulatorConfigurationService.Store(configuration);
                    }

                    // Runs before StartBleLockSimulator below, which reads this toggle to decide
                    // whether to build an adapter.
                    FeatureToggles.UseBleLockSimulator = persistentConfig.LockSimulatorOn;
                }
            }
            
            // Crash handling is configured before AppCenter.Start, so the AppCenter Crashes module
            // starts with that setup in place.
            Container.Resolve<IErrorReportingService>().ConfigureCrashHandling();

            // Starts AppCenter with the key from IAppConfiguration and enables its Analytics and
            // Crashes modules.
            AppCenter.Start(
                Container.Resolve<IAppConfiguration>().AppCenterSecret,
                typeof(Analytics),
                typeof(Crashes));
            
            // BLE Lock Simulator
            var selectedConfig = lockSimulatorConfigurationService.GetConfigurations().OrderBy(q => q.Name).SingleOrDefault(x => x.Selected);
            // SingleOrDefault returns null when no stored configuration is marked Selected, and
            // throws InvalidOperationException when more than one is. The OrderBy does not change
            // which item matches.
            StartBleLockSimulator(selectedConfig);
            
            // Runs only in Demo mode against the SsApiMock environment; see StartMockApi.
            StartMockApi();
            // The refresh data page is always the first page shown after start.
            ShowRefreshDataPage();

            Logger.LogDebug($"{methodId} Completed");
        }

        private void StartMockApi()
        {
            // Both conditions must hold: Demo mode alone, or the SsApiMock environment alone, does
            // not start the mock API.
            if (AppModeService.GetMode() == CommonAppMode.Demo &&
                AppModeService.GetEnvironment() == EnvType.SsApiMock)
            {
                SelfServeApiMock.Config.StartUp(Container.Resolve<IPersistentConfigService>());
            }
        }
        
        /// <summary>
        /// Public so other code can rebuild the simulated adapter with a different configuration
        /// after start.
        /// </summary>
        public static void StartBleLockSimulator(LockSimulatorJsonConfiguration config = null)
        {
            // With the toggle off, any previous adapter is dropped and nothing else runs.
            if (!FeatureToggles.UseBleLockSimulator)
            {
                TestBleAdapter = null;
                return;
            }

            var helper = new TestBleAdapterHelper(Container.Resolve<EvdaFen.Konnect.Core.Storage.IStorage>());
            // When returns enhancements and control toggles are both on, the LocksFound setting
            // picks a fixed helper setup and the config argument is ignored. A LocksFound value
            // not listed in the switch leaves TestBleAdapter as it was.
            if (ReturnsToggles.ReturnsEnhancementsOn && ReturnsToggles.UseControlToggles)
            {
                switch (ReturnsToggles.LocksFound)
                {
                    case LocksFoundResult.NoLocksFound:
                        TestBleAdapter = helper.SetConfig(0, "");
                        break;

                    case LocksFoundResult.LockFoundWithAvailableLocks:
                        TestBleAdapter = helper.SetConfig(2, "");
                        break;

                    case LocksFoundResult.LocksFoundButNoAvailableLocks:
                        TestBleAdapter = helper.SetConfig(1, "");
                        break;
                }
            }
            else
            {
                if (config != null)
                {
                    // Passes the stored JSON to the helper. With a null config, for example when
                    // no configuration is selected, TestBleAdapter keeps its previous value, which
                    // is null on a first start.
                    TestBleAdapter = helper.SetConfig(3, config.JsonConfiguration);
                }
            }
        }

        /// <summary>
        /// Configures the logger.
        /// </summary>
        private static void ConfigureLogger()
        {
            var methodId = ClassName + ".[" + nameof(ConfigureLogger) + "]";
            // Must precede every other log call.
            Logger.Initialise();
            // Blank lines and a growing run of dashes only mark the start of a new session in the
            // log output.
            Logger.LogDebug("\r\n\r\n\r\n\r\n");
            Logger.LogDebug("-");
            Logger.LogDebug("--");
            Logger.LogDebug("---");
            Logger.LogDebug("----");
            Logger.LogDebug("-----");
            Logger.LogDebug($"{methodId} Logger initialised");
        }

        /// <summary>
        /// Called when [sleep].
        /// </summary>
        protected override void OnSleep()
        {
            var methodId = ClassName + ".[" + nameof(OnSleep) + "]";
            Logger.LogDebug($"{methodId} Entered method");

            // Tracks the lifecycle event name through the analytics adapter before handing off to
            // the controller.
            AnalyticsAdapter.TrackEvent(nameof(OnSleep), null, true);
            
            // The controller performs the app-specific work for going to sleep.
            Controller.Sleep();

            Logger.LogDebug($"{methodId} Completed");
        }

        /// <summary>
        /// Called when [resume].
        /// </summary>
        protected override void OnResume()
        {
            var methodId = ClassName + ".[" + nameof(OnResume) + "]";
            Logger.LogDebug($"{methodId} Entered method");
            
            // Tracks the resume before any background work begins.
            AnalyticsAdapter.TrackEvent(nameof(OnResume), null, true);

            // The work runs on the thread pool and is not awaited, so OnResume logs Completed
            // before the checks below finish.
            Task.Run(async () => 
            {
                var authenticationService = Container.Resolve<IAuthenticationService>();
                var isAuthenticatedWithClientCredentials = authenticationService.IsClientAuthenticated();
                var isAuthenticatedWithUserCredentials = await authenticationService.IsUserAuthenticated();
                // Client credentials without user credentials means no user is signed in, so
                // config retrieval is skipped.
                if (isAuthenticatedWithClientCredentials && !isAuthenticatedWithUserCredentials)
                    return;

                // Retrieval is also skipped while the sign-in page is shown. Any other page starts
                // a config retrieval task.
                if (!(MyNavigationService.CurrentPage is SignInPage))
                {
                    DoRetrieveConfig();
                }
            });

            Logger.LogDebug($"{methodId} Completed");
        }

        /// <summary>
        /// Performs the configured actions if the user signs out.
        /// </summary>
        public static void OnSignOut()
        {
            var methodId = ClassName + ".[" + nameof(OnSignOut) + "]";
            Logger.LogDebug($"{methodId} Entered method");

            // Raised with a null sender, and only when at least one handler is attached. The
            // constructor attaches ActionsOnEvents.HandleUserSignedOut.
            UserSignedOutEvent?.Invoke(null, EventArgs.Empty);

            Logger.LogDebug($"{methodId} Completed");
        }

        /// <summary>
        /// Performs the configured actions after the app data has been retrieved.
        /// </summary>
        /// <param name="newAppData">The new app data.</param>
        public static void OnAppDataUpdated(ConfigRetrievalResult newAppData)
        {
            var methodId = ClassName + ".[" + nameof(OnAppDataUpdated) + "]";
            Logger.LogDebug($"{methodId} Entered method");

            // Wraps the retrieval result in ConfigRetrievedEventArgs. The handler attached in the
            // constructor is ActionsOnEvents.HandleAppDataUpdated.
            AppDataUpdatedEvent?.Invoke(null, new Tasks.RetrieveConfig.ConfigRetrievedEventArgs() { ConfigRetrievalResult = newAppData });

            Logger.LogDebug($"{methodId} Completed");
        }

        /// <summary>
        /// Invokes the main barcode parse unable to event.
        /// </summary>
        public static void DoUnableToScanBarcode()
        {
            // Raised with a null sender and null args, so handlers must not read either.
            UnableToScanBarcode?.Invoke(null, null);
        }

        /// <summary>
        /// Navigate to the home page
        /// </summary>
        public static void ShowHomePage()
        {
            var methodId = ClassName + ".[" + nameof(ShowHomePage) + "]";
            Logger.LogDebug($"{methodId} Entered method");

            // Replaces the main page outright rather than pushing onto a stack, so there is no
            // back navigation to the previous page.
            MyNavigationService.MainPage = Builder.Main();

            Logger.LogDebug($"{methodId} Completed - Home page should now be displayed");
        }

        /// <summary>
        /// Navigate to the RefreshData page
        /// </summary>
        public static void ShowRefreshDataPage()
        {
            var methodId = ClassName + ".[" + nameof(ShowRefreshDataPage) + "]";
            Logger.LogDebug($"{methodId} Entered method");

            // Also used by OnStart and DoRefreshConfig; a RefreshDataPage shown here is what the
            // refresh completion handler looks for.
            MyNavigationService.MainPage = Builder.RefreshData();

            Logger.LogDebug($"{methodId} Completed - Refresh data page should now be displayed");
        }

        /// <summary>
        /// Navigate to the SignIn page
        /// </summary>
        public static void ShowSignInPage()
        {
            var methodId = ClassName + ".[" + nameof(ShowSignInPage) + "]";
            Logger.LogDebug($"{methodId} Entered method");

            // The method returns, and logs its completion message, before the new page is set. The
            // page is chosen only after the settings refresh finishes on a background task.
            Task.Run(
                async () =>
                {
                    var settingsService = Container.Resolve<ISettingsService>();
                    var mainThreadService = Container.Resolve<IMainThreadService>();
                    try
                    {
                        // A failed server refresh is only logged, and the setting is then read
                        // from whatever the settings service already holds.
                        await settingsService.GetSettingsAsync(AccessStrategy.Refresh);
                    }
                    catch (Exception exception)
                    {
                        Logger.LogDebug($"{methodId} Caught exception trying to read settings from server: {exception}");
                    }
                    // Page changes must happen on the main thread, so the choice and navigation
                    // are posted there.
                    mainThreadService.RunOnMainThread(() =>
                    {
                        // Defaults to false, so a missing setting leads to the standard sign-in
                        // page.
                        if (settingsService.GetBoolSetting(EvdaFen.SelfServe.Core.Enums.Setting.OneTimeAccessOn, false))
                        {
                            SetLightTheme();
                            MyNavigationService.MainPage = Builder.OTASignIn();
                        }
                        else
                        {
                            MyNavigationService.MainPage = Builder.SignIn();
                        }
                    });
                });

            Logger.LogDebug($"{methodId} Completed - Sign in page should now be displayed");
        }

        /// <summary>
        /// This method raised the event to notify the user of something
        /// </summary>
        /// <param name="e"></param>
        public static void DoNotifyUser(string e)
        {
            // Raised with a null sender; the string is passed unchanged to handlers.
            NotifyUser?.Invoke(null, e);
        }

        /// <summary>
        /// Sign Out User - starts the sign out background task
        /// </summary>
        /// <param name="signOutType">signOutType</param>
        public static void DoSignOutUser(SignOutType signOutType)
        {
            var methodId = ClassName + ".[" + nameof(DoSignOutUser) + "]";

            Logger.LogDebug($"{methodId} Entered method - signing user out with signOutType {signOutType}");

            // The sign-out type is recorded before the background task starts.
            AnalyticsAdapter.TrackSignOut(signOutType);

            Logger.LogDebug($"{methodId} StartSignOutUser");
            // Completion arrives later as a NotifySignOutCompleted message, which
            // HandleReceivedMessages turns into OnSignOut on the main thread.
            BackgroundTaskStarter.StartSignOutUser();

            Logger.LogDebug($"{methodId} Completed");
        }

        /// <summary>
        /// Checks the type of the current page.
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        private bool CheckCurrentPage(Type page)
        {
            // Compares exact types, so a subclass of the given page type does not match.
            // Current.MainPage must be non-null; the only caller checks this first.
            if (Current.MainPage.GetType() == page)
            {
                return true;
            }

            // Only one level of NavigationPage is examined. A NavigationPage nested inside another
            // container page is not looked into.
            if (Current.MainPage is NavigationPage navigationPage)
            {
                if (navigationPage.CurrentPage == null)
                {
                    return false;
                }

                if (navigationPage.CurrentPage.GetType() == page)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Subscribes this instance.
        /// </summary>
        private void Subscribe()
        {
            var methodId = ClassName + ".[" + nameof(Subscribe) + "]";
            Logger.LogDebug($"{methodId} Entered method");

            // An ApplicationDestroyed message calls UnSubscribe, which removes this subscription
            // too, along with every other subscription and the two event handlers.
            MyMessagingCenter.Subscribe<ApplicationDestroyed>(
                this,
                nameof(ApplicationDestroyed),
                (message) =>
                {
                    Logger.LogDebug($"{methodId} Subscription for [{nameof(ApplicationDestroyed)}] invoked for message id {message.Guid}.");
                    UnSubscribe();
                });

            MyMessagingCenter.Subscribe<OpenRentedLockRequest>(
                this,
                nameof(OpenRentedLockRequest),
                (message) =>
                {
                    Logger.LogDebug($"{methodId} Subscription for [{nameof(OpenRentedLockRequest)}] invoked for message id {message.Guid}.");
                    // The returned task is not awaited, so the handler returns before the lock
                    // opens.
                    Container.Resolve<ILockController>().OpenRentedLockAsync(message.LockId);
                });

            MyMessagingCenter.Subscribe<HelpSupportInitialise>(
                this,
                nameof(HelpSupportInitialise),
                (message) =>
                {
                    Logger.LogDebug($"{methodId} Subscription for [{nameof(HelpSupportInitialise)}] invoked for message id {message.Guid}.");

                    // Starts the help and support flow through the resolved manager.
                    Container.Resolve<IHelpSupportManager>().BeginHelpAndSupport();
                });
        }

        /// <summary>
        /// Unsubscribes this instance.
        /// </summary>
        private void UnSubscribe()
        {
            var methodId = ClassName + ".[" + nameof(UnSubscribe) + "]";
            Logger.LogDebug($"{methodId} Entered method");

            // Removes the three subscriptions made in Subscribe and the three made in
            // HandleReceivedMessages, all keyed by this instance and the message type name.
            MyMessagingCenter.Unsubscribe<ApplicationDestroyed>(
                this,
                nameof(ApplicationDestroyed));

            MyMessagingCenter.Unsubscribe<HelpSupportInitialise>(
                this,
                nameof(HelpSupportInitialise));

            MyMessagingCenter.Unsubscribe<OpenRentedLockRequest>(
                this,
                nameof(OpenRentedLockRequest));

            MyMessagingCenter.Unsubscribe<ConfigRetrievalResult>(
                this,
                nameof(ConfigRetrievalResult));

            MyMessagingCenter.Unsubscribe<Tasks.SignOut.NotifySignOutCompleted>(
                this,
                nameof(Tasks.SignOut.NotifySignOutCompleted));

            MyMessagingCenter.Unsubscribe<Tasks.Refresh.RefreshCompletedResult>(
                this,
                nameof(Tasks.Refresh.RefreshCompletedResult));

            // Detaches the same handlers the constructor attached, so neither static event calls
            // ActionsOnEvents after teardown.
            AppDataUpdatedEvent -= ActionsOnEvents.HandleAppDataUpdated;

            UserSignedOutEvent -= ActionsOnEvents.HandleUserSignedOut;

            Logger.LogDebug($"{methodId} Completed");
        }

        private void HandleReceivedMessages()
        {
            var methodId = ClassName + ".[" + nameof(HandleReceivedMessages) + "]";
            Logger.LogDebug($"{methodId} Entered method");

            // Message callbacks may arrive on a background thread, so each handler here moves its
            // work onto the main thread.
            MyMessagingCenter.Subscribe<ConfigRetrievalResult>(
                this,
                nameof(ConfigRetrievalResult),
                (message) =>
                {
                    Logger.LogDebug($"{methodId} Subscription for [{nameof(ConfigRetrievalResult)}] invoked for message id {message.Guid}.");
                    // Raises AppDataUpdatedEvent on the main thread through OnAppDataUpdated.
                    MyMainThreadService.RunOnMainThread(() => { OnAppDataUpdated(message); });
                });

            MyMessagingCenter.Subscribe<Tasks.SignOut.NotifySignOutCompleted>(
                this,
                nameof(Tasks.SignOut.NotifySignOutCompleted),
                (message) =>
                {
                    Logger.LogDebug($"{methodId} Subscription for [{nameof(Tasks.SignOut.NotifySignOutCompleted)}] invoked for message id {message.Guid}.");
                    MyMainThreadService.RunOnMainThread(OnSignOut);
                });

            MyMessagingCenter.Subscribe<Tasks.Refresh.RefreshCompletedResult>(
                this,
                nameof(Tasks.Refresh.RefreshCompletedResult),
                (message) =>
                {
                    Logger.LogDebug($"{methodId} Subscription for [{nameof(Tasks.Refresh.RefreshCompletedResult)}] invoked for message id {message.Guid}.");

                    // Async lambda so the delay below can wait without blocking the main thread.
                    MyMainThreadService.RunOnMainThread(async () =>
                    {
                        // Cleared first, whatever the result, so a failed refresh still ends the
                        // in-progress state.
                        Controller.RefreshInProgress = false;

                        // A result other than Ok returns at once. No sync runs, and
                        // ManualRefreshRequestedByUser stays true until a later Ok result.
                        if (message.RetrievalResultState == DataRetrievalResultState.Ok)
                        {
                            Logger.LogDebug($"{methodId} RefreshCompletedResult Subscription - Updating controller with UserInfo and FieldCompanyConfig after refreshCompleted");
                            Controller.UserInfo = message.UserInfo;
                            Controller.FieldCompanyConfiguration = message.FieldCompanyConfig;
                            Controller.DynamicAccessConfiguration = message.DynamicAccessConfig;

                            if (Current?.MainPage != null)
                            {
                                // When the refresh data page is showing, the home page appears
                                // after 1500 ms. On any other page, the flow continues without
                                // navigating.
                                if (CheckCurrentPage(typeof(Pages.RefreshDataPage)))
                                {
                                    Logger.LogDebug($"{methodId} Subscription for [{nameof(Tasks.Refresh.RefreshCompletedResult)}] - current page is refresh data page so showing home page");
                                    await Task.Delay(1500);
                                    ShowHomePage();
                                }
                            }
                            else
                            {
                                Logger.LogDebug($"{methodId} Subscription for [{nameof(Tasks.Refresh.RefreshCompletedResult)}] - data retrieval result ok but no current page so complete");
                                return;
                            }
                        }
                        else
                        {
                            Logger.LogDebug($"{methodId} Subscription for [{nameof(Tasks.Refresh.RefreshCompletedResult)}] - data retrieval result not ok so complete");
                            return;
                        }

                        Logger.LogDebug($"{methodId} SyncSeldavanAppLockerActivity");
                        // The sync tasks start only after an Ok result with a non-null main page.
                        BackgroundTaskStarter.SyncSeldavanAppLockerActivity();

                        Logger.LogDebug($"{methodId} PerformSyncLockerStateM");
                        BackgroundTaskStarter.PerformSyncLockerState();

                        // A background refresh stops here and leaves the current page as it is.
                        if (ManualRefreshRequestedByUser == false)
                        {
                            Logger.LogDebug($"{methodId} Subscription for [{nameof(Tasks.Refresh.RefreshCompletedResult)}] - refresh not requested by used so complete");
                            return;
                        }

                        // Example: the user is on page X and asks for a refresh. DoRefreshConfig
                        // saves X and shows the refresh page. On an Ok result the handler shows
                        // the home page after 1500 ms, then reaches this point and sets the main
                        // page back to X.
                        if (OriginalPage != null)
                        {
                            Logger.LogDebug($"{methodId} Subscription for [{nameof(Tasks.Refresh.RefreshCompletedResult)}] - showing original page");
                            MyNavigationService.MainPage = OriginalPage;
                        }
                        else
                        {
                            Logger.LogDebug($"{methodId} Subscription for [{nameof(Tasks.Refresh.RefreshCompletedResult)}] - showing home page");
                            ShowHomePage();
                        }

                        // Only the flag is reset. OriginalPage keeps its page until the next
                        // user-requested refresh overwrites it.
                        ManualRefreshRequestedByUser = false;
                        Logger.LogDebug($"{methodId} Subscription for [{nameof(Tasks.Refresh.RefreshCompletedResult)}] - complete");
                    });
                });
        }

        /// <summary>
        /// Starts the config retrieval background task
        /// </summary>
        public static void DoRetrieveConfig()
        {
            var methodId = ClassName + ".[" + nameof(DoRetrieveConfig) + "]";
            Logger.LogDebug($"{methodId} StartConfigRetrieval");
            // Results come back as a ConfigRetrievalResult message, which leads to
            // AppDataUpdatedEvent on the main thread.
            BackgroundTaskStarter.StartConfigRetrieval();
        }

        /// <summary>
        /// Starts the background tasks to request configuration and collection data refresh
        /// </summary>
        /// <param name="requestedByUser">True if task started from UI</param>
        public static void DoRefreshConfig(bool requestedByUser = true)
        {
            var methodId = ClassName + ".[" + nameof(DoRefreshConfig) + "]";
            Logger.LogDebug($"{methodId} requestedByUser: [{requestedByUser}]");

            // In the user-requested branch this method starts no background task itself. It
            // records the flag and the current page, then shows the refresh data page.
            if (requestedByUser)
            {
                ManualRefreshRequestedByUser = true;
                OriginalPage = Current.MainPage;

                Logger.LogDebug($"{methodId} showing refresh data page");
                ShowRefreshDataPage();
            }
            else
            {
                Logger.LogDebug($"{methodId} PerformRefresh");
                // An automatic refresh leaves ManualRefreshRequestedByUser unchanged, so the
                // completion handler returns to OriginalPage only if a user-requested refresh is
                // still pending.
                BackgroundTaskStarter.PerformRefresh();
            }

            Logger.LogDebug($"{methodId} Completed");
        }
    }
}
