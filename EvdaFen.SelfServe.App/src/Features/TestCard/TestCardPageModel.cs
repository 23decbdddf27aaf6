/*
 * Backs a developer test page whose bound commands call the app's services directly. They open
 * diagnostic pages, dump stores, caches, settings and keys into alert dialogs, write and read a
 * scratch SQLite table, raise test exceptions, corrupt or expire tokens, and toggle an API block.
 * The constructor builds the commands first and then copies the injected services into fields;
 * handlers read those fields only when a command runs. Most handlers read from a service,
 * serialize the result with Json.NET and show it through the navigation service's main page. The
 * API block state is held entirely in a suffix on the configured base URL, which the constructor
 * checks to label the toggle button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using EvdaFen.Enums;
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Caching;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Security;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Common.Services.LockSimulatorConfigurationData;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Common.Services.TokenData;
using EvdaFen.SelfServe.App.Common.Services.UserInfo;
using EvdaFen.SelfServe.App.Common.Services.UserPreferenceData;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement;
using EvdaFen.SelfServe.App.Features.LockerDoors.LockerStateRecording;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using MonkeyCache;
using Newtonsoft.Json;
using SQLite;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    /// <summary>
    /// View model for the test card page. It inherits from SecureViewModelBase and exposes one
    /// command per test action for the page to bind to.
    /// </summary>
    public class TestCardPageModel : SecureViewModelBase
    {
        private readonly IAppLockerKeyService _appLockerKeyService;
        private readonly IUserInfoService _userInfoService;
        private readonly IAppConfiguration _appConfiguration;
        private readonly ISQLiteConnectionWrapper _databaseConnectionProvider;
        private readonly ILockerStateStore _lockerStateStore;
        private readonly ILockerInfoStore _lockerInfoSqlStore;
        private readonly IBarrel _barrel;
        private readonly IDeliveryInfoService _deliveryService;
        private readonly ICacheHelper _cacheHelper;
        private readonly INavigationService _navigationService;
        private readonly IAppModeService _appModeService;
        private readonly IBackgroundTaskStarter _backgroundTaskStarter;
        private readonly IMainThreadService _mainThreadService;
        private readonly IFeatureToggles _featureToggles;
        private readonly ISettingsService _settingsService;
        private readonly ITokenStore _tokenStore;
        private readonly ILockSimulatorConfigurationService _lockSimulatorConfigurationService;
        private readonly IErrorReportingService _errorReportingService;
        private readonly ILockScanner _lockScanService;
        private readonly IUserPreferenceStore _userPreferenceStore;
        /// <summary>
        /// Backs ChangeConfigEnabled. The constructor sets it from whether a stored user token has
        /// an access token.
        /// </summary>
        private bool _changeConfigButtonEnabled;
        /// <summary>
        /// This flag and the next one back the private enabled properties that the sample-task
        /// commands query as their can-execute delegates.
        /// </summary>
        private bool _startSampleTaskCommandEnabled;
        private bool _stopSampleTaskCommandEnabled;
        /// <summary>
        /// Holds the label for the API block toggle button. It is kept in step with whether the
        /// base URL currently ends with the block suffix.
        /// </summary>
        private string _blockApiToggleButtonText;

        /// <summary>
        /// Setting this flag also calls ChangeCanExecute, so buttons bound to
        /// StartSampleTaskCommand query the can-execute delegate given in the constructor again and
        /// enable or disable to match.
        /// </summary>
        private bool StartSampleTaskCommandEnabled
        {
            get => _startSampleTaskCommandEnabled;
            set
            {
                SetProperty(ref _startSampleTaskCommandEnabled, value);
                StartSampleTaskCommand.ChangeCanExecute();
            }
        }

        /// <summary>
        /// Mirrors StartSampleTaskCommandEnabled for the stop command. It is not set in the
        /// constructor, so it starts false and the stop command starts disabled.
        /// </summary>
        private bool StopSampleTaskCommandEnabled
        {
            get => _stopSampleTaskCommandEnabled;
            set
            {
                SetProperty(ref _stopSampleTaskCommandEnabled, value);
                StopSampleTaskCommand.ChangeCanExecute();
            }
        }

        public ICommand ScanForLocksCommand { get; set; }
        public ICommand ChangeConfigCommand { get; set; }
        public ICommand UiDemosCommand { get; set; }
        public ICommand ResetLockServerCommand { get; set; }

        public Command DisplayLockServerStatusCommand { get; set; }
        public ICommand FeatureTogglesCommand { get; set; }
        public ICommand PlaySoundCommand { get; set; }
        public ICommand DataTrialCommand { get; set; }
        public ICommand SetLegacyThemeCommand { get; set; }
        public ICommand SetLightThemeCommand { get; set; }

        public ICommand LittleBoomCommand { get; set; }
        public ICommand BoomCommand { get; set; }

        public ICommand DeleteFieldUserAppLockerKeysCommand { get; set; }
        public ICommand DisplayFieldUserAppLockerKeysCommand { get; set; }
        public ICommand DisplaySettingsCommand { get; set; }
        public ICommand WriteToDatabaseCommand { get; set; }
        public ICommand ReadFromDatabaseCommand { get; set; }
        public ICommand DisplayLockerStateStoreDataCommand { get; set; }
        public ICommand DisplayUserPreferenceSqlStoreDataCommand { get; set; }
        public ICommand DeleteUserPreferenceSqlStoreDataCommand { get; set; }
        public ICommand DisplayApiSettingsCommand { get; set; }
        public ICommand DeleteLockerStateStoreDataCommand { get; set; }
        public ICommand DisplayMonkeyCacheDataCommand { get; set; }
        public ICommand AddRandomDataToMonkeyCacheCommand { get; set; }
        public ICommand FlushMonkeyCacheCommand { get; set; }
        public ICommand DisplayDeliveryInformationCommand { get; set; }
        public ICommand CorruptAccessTokenCommand { get; set; }
        public ICommand ExpireAccessTokenCommand { get; set; }
        public ICommand DisplayLockerInfoStoreDataCommand { get; set; }
        public AsyncCommand StartSampleTaskCommand { get; set; }
        public Command StopSampleTaskCommand { get; set; }
        public ICommand BlockApiToggleCommand { get; set; }
        /// <summary>
        /// Only StopSampleTask reads this, and it cancels the source only when it is non-null.
        /// </summary>
        private CancellationTokenSource? _cancellationTokenSource;

        /// <summary>
        /// Bound to enable the change-config action. It is false while a user token with a
        /// non-blank access token is stored.
        /// </summary>
        public bool ChangeConfigEnabled
        {
            get { return this._changeConfigButtonEnabled; }
            set
            {
                this.SetProperty(ref this._changeConfigButtonEnabled, value);
            }
        }

        public string BlockApiToggleButtonText
        {
            get => _blockApiToggleButtonText;

            // Returns early when the value is unchanged, so PropertyChanged is raised only on a
            // real change.
            set
            {
                if (_blockApiToggleButtonText == value)
                {
                    return;
                }
                _blockApiToggleButtonText = value;
                OnPropertyChanged(nameof(this.BlockApiToggleButtonText));
            }
        }

        /// <summary>
        /// Row type for the scratch table used by WriteToDatabase and ReadFromDatabase. The Table
        /// attribute maps it to the TestCardData table name used in their raw SQL.
        /// </summary>
        [Table("TestCardData")]
        class TestCardData
        {
            public string Data { get; set; }

            /// <summary>
            /// sqlite-net needs a parameterless constructor to build instances when it materialises
            /// rows in Query&lt;TestCardData&gt;.
            /// </summary>
            public TestCardData()
            {
            }

            public TestCardData(string data)
            {
                Data = data;
            }
        }

        public TestCardPageModel(IPageBuilder pageBuilder,
            IAppLockerKeyService appLockerKeyService,
            IUserInfoService userInfoService,
            IAppConfiguration appConfiguration,
            ISQLiteConnectionWrapper databaseConnectionProvider,
            ILockerStateStore lockerStateStore,
            IBarrel barrel,
            ILockerInfoStore lockerInfoStore,
            IDeliveryInfoService deliveryService,
            ICacheHelper cacheHelper,
            INavigationService navigationService,
            INotificationSoundProvider notificationSoundProvider,
            IAppModeService appModeService,
            IBackgroundTaskStarter backgroundTaskStarter,
            IMainThreadService mainThreadService,
            IFeatureToggles featureToggles,
            ISettingsService settingsService,
            ITokenStore tokenStore,
            ILockSimulatorConfigurationService lockSimulatorConfigurationService,
            IErrorReportingService errorReportingService,
            ILockScanner lockScanner,
            IUserPreferenceStore userPreferenceStore)
        {
            // Reads the token store through the constructor parameter because the _tokenStore
            // field is not assigned until later in the constructor.
            var token = tokenStore.Get("UserToken");

            if (token != null && !string.IsNullOrWhiteSpace(token.AccessToken))
            {
                ChangeConfigEnabled = false;
            }
            else
            {
                ChangeConfigEnabled = true;
            }

            // The lambdas and method groups below only capture the handlers. The fields those
            // handlers use are assigned further down, before any command can run.
            ScanForLocksCommand = CommandFactory.Create(() => navigationService.PushAsync(new LockSetup()));

            ChangeConfigCommand = CommandFactory.Create(() => navigationService.PushAsync(pageBuilder.ChangeConfig()));

            UiDemosCommand = CommandFactory.Create(() => navigationService.PushAsync(pageBuilder.UiDemos()));

            ResetLockServerCommand = CommandFactory.Create(ResetLockServer);

            DisplayLockServerStatusCommand = CommandFactory.Create(DisplayLockServerStatus);

            FeatureTogglesCommand = CommandFactory.Create(() => navigationService.PushAsync(pageBuilder.FeatureToggles()));

            PlaySoundCommand = CommandFactory.Create(notificationSoundProvider.PlayScanCompleted);

            DataTrialCommand = CommandFactory.Create(() => navigationService.PushAsync(pageBuilder.DataTrial()));

            // Both theme commands switch the app theme through the static ThemeManager rather than
            // through an injected service.
            SetLegacyThemeCommand = CommandFactory.Create(() => EvdaFen.SelfServe.App.Themes.ThemeManager.ChangeTheme(EvdaFen.SelfServe.App.Themes.ThemeManager.Themes.Legacy));

            SetLightThemeCommand = CommandFactory.Create(() => EvdaFen.SelfServe.App.Themes.ThemeManager.ChangeTheme(EvdaFen.SelfServe.App.Themes.ThemeManager.Themes.Light));

            LittleBoomCommand = CommandFactory.Create(LittleBoom);

            BoomCommand = CommandFactory.Create(Boom);

            DeleteFieldUserAppLockerKeysCommand = CommandFactory.Create(DeleteFieldUserAppLockerKeys);

            // From here on, handlers that return Task are wrapped in AsyncCommand so the awaited
            // alerts run inside the command.
            DisplayFieldUserAppLockerKeysCommand = new AsyncCommand(DisplayFieldUserAppLockerKeys);

            DisplaySettingsCommand = new AsyncCommand(DisplaySettingsToggles);

            WriteToDatabaseCommand = new AsyncCommand(WriteToDatabase);

            ReadFromDatabaseCommand = new AsyncCommand(ReadFromDatabase);

            DisplayLockerStateStoreDataCommand = new AsyncCommand(DisplayLockerStateStoreData);

            DeleteLockerStateStoreDataCommand = new AsyncCommand(DeleteLockerStateStoreData);

            DisplayUserPreferenceSqlStoreDataCommand = new AsyncCommand(DisplayUserPreferenceSqlStoreData);

            DeleteUserPreferenceSqlStoreDataCommand = new AsyncCommand(DeleteUserPreferenceSqlStoreData);

            DisplayMonkeyCacheDataCommand = new AsyncCommand(DisplayMonkeyCacheData);

            AddRandomDataToMonkeyCacheCommand = new AsyncCommand(AddRandomDataToMonkeyCache);

            FlushMonkeyCacheCommand = new AsyncCommand(StartMonkeyCacheFlush);

            DisplayDeliveryInformationCommand = new AsyncCommand(DisplayDeliveries);

            CorruptAccessTokenCommand = new AsyncCommand(CorruptAccessToken);

            ExpireAccessTokenCommand = new AsyncCommand(ExpireAccessToken);

            DisplayApiSettingsCommand = new AsyncCommand(DisplayApiSettings);

            DisplayLockerInfoStoreDataCommand = new AsyncCommand(DisplayLockerInfoStoreData);

            // The can-execute delegate reads the private flag, so the command's enabled state
            // follows StartSampleTaskCommandEnabled.
            StartSampleTaskCommand = new AsyncCommand(StartSampleTask,
                () => StartSampleTaskCommandEnabled);
            // This must come after StartSampleTaskCommand is assigned. The property setter calls
            // ChangeCanExecute on the command, which would throw on a null command.
            StartSampleTaskCommandEnabled = true;

            StopSampleTaskCommand = CommandFactory.Create(StopSampleTask,
                () => StopSampleTaskCommandEnabled);

            BlockApiToggleCommand = new AsyncCommand(BlockApi);

            _appLockerKeyService = appLockerKeyService;
            _userInfoService = userInfoService;
            this._appConfiguration = appConfiguration;
            _databaseConnectionProvider = databaseConnectionProvider;
            _lockerStateStore = lockerStateStore;
            _barrel = barrel;
            _lockerInfoSqlStore = lockerInfoStore;
            _deliveryService = deliveryService;
            _cacheHelper = cacheHelper;
            _navigationService = navigationService;
            _appModeService = appModeService;
            _backgroundTaskStarter = backgroundTaskStarter;
            _mainThreadService = mainThreadService;
            _featureToggles = featureToggles;
            _settingsService = settingsService;
            _tokenStore = tokenStore;
            _lockSimulatorConfigurationService = lockSimulatorConfigurationService;
            _errorReportingService = errorReportingService;
            _lockScanService = lockScanner;
            _userPreferenceStore = userPreferenceStore;

            // Labels the toggle from the current URL so it matches a block left in place from an
            // earlier visit. For example, a base URL ending in "blocked" shows "Unblock API".
            if (_appConfiguration.ApiBaseUrl.EndsWith("blocked")) {
                BlockApiToggleButtonText = "Unblock API";
            }
            else {
                BlockApiToggleButtonText = "Block API";
            }
        }

        /// <summary>
        /// Shows the simulator's test locks as text, but only when the BLE lock simulator feature
        /// toggle is on. Otherwise it only shows a notice.
        /// </summary>
        private void DisplayLockServerStatus()
        {
            if (!_featureToggles.UseBleLockSimulator)
            {
                App.DoNotifyUser("Lock Simulator toggle not on");
                return;
            }
            App.DoNotifyUser(global::Simulator.TestBleAdapterHelper.TestLocksToString(App.TestBleAdapter));
        }

        /// <summary>
        /// Acts only in Development mode; in any other mode the command does nothing. Mode and
        /// environment are read before the flush so they can be written back afterwards.
        /// </summary>
        private async Task StartMonkeyCacheFlush()
        {
            var mode = _appModeService.GetMode();
            var env = _appModeService.GetEnvironment();

            if (mode == AppMode.Development)
            {
                // Asks before flushing, but the flush runs whichever button is pressed. The answer
                // only decides whether mode and environment are restored afterwards.
                bool keepModeYesNo = await _navigationService.MainPage.DisplayAlert("Mode", $"Keep in Developer Mode with environment {env}?", "Yes", "No");
                await FlushMonkeyCache();
                if (keepModeYesNo)
                {
                    _appModeService.SetMode(mode);
                    _appModeService.SetEnvironment(env);
                }
                else
                {
                    // On "No", the mode and environment are left as the flush left them, and the
                    // user is told to restart.
                    App.DoNotifyUser("Unless testing specific cases you should restart SeldavanMobile now.");
                }
            }
        }

        /// <summary>
        /// Resolves the returns manager from the container at call time and turns on DemoMode
        /// before Start, so the demo flag is set before the workflow begins.
        /// </summary>
        private void DropOffMyReturnDemo()
        {
            var dynamicReturnsManager = App.Container.Resolve<IDynamicReturnsManager>();
            dynamicReturnsManager.DemoMode = true;
            dynamicReturnsManager.Start();
        }

        private void ResetLockServer()
        {
            // Among configurations sorted by name, SingleOrDefault picks the one marked Selected.
            // It yields null when none is selected and throws InvalidOperationException when more
            // than one is.
            var highestConfiguration = _lockSimulatorConfigurationService.GetConfigurations().OrderBy(q => q.Name).SingleOrDefault(x => x.Selected);
            App.StartBleLockSimulator(highestConfiguration);
            App.DoNotifyUser("Lock Server Reset");
        }

        private async Task DisplayApiSettings()
        {
            // Asks the settings service with the Refresh access strategy, then shows the result as
            // compact JSON in a notification.
            var data = await _settingsService.GetSettingsAsync(Common.Enums.AccessStrategy.Refresh);
            var json = JsonConvert.SerializeObject(data);
            App.DoNotifyUser(json);
        }

        /// <summary>
        /// Gets the user info by waiting synchronously on the task, then deletes the locker keys
        /// stored for that user's field person id.
        /// </summary>
        private void DeleteFieldUserAppLockerKeys()
        {
            var userInfo = _userInfoService.GetUserInfo(false).Result;
            _appLockerKeyService.DeleteKeys(userInfo.FieldPersonId());
            // The alert is not awaited, so the method returns while the dialog is still showing.
            _navigationService.MainPage.DisplayAlert("Cache Erased", "Field User App Locker Keys Erased", "OK");
        }

        /// <summary>
        /// Loads the keys for the current user's field person id and shows them as indented JSON,
        /// or shows a "Null keys" message when the service returns null.
        /// </summary>
        private async Task<bool> DisplayFieldUserAppLockerKeys()
        {
            var userInfo = await _userInfoService.GetUserInfo(false);
            var keys = await _appLockerKeyService.LoadKeysForFieldPerson(userInfo.FieldPersonId());
            if (keys == null)
            {
                await _navigationService.MainPage.DisplayAlert("Field User App Locker Keys", "Null keys", "OK");
            }
            else
            {
                var keysAsJson = JsonConvert.SerializeObject(keys, Formatting.Indented);
                await _navigationService.MainPage.DisplayAlert("Field User App Locker Keys", keysAsJson, "OK");
            }
            return true;
        }

        /// <summary>
        /// Same flow as DisplayApiSettings, but it reports a null result explicitly and shows
        /// indented JSON in an alert instead of a notification.
        /// </summary>
        private async Task<bool> DisplaySettingsToggles()
        {
            var settings = await _settingsService.GetSettingsAsync(Common.Enums.AccessStrategy.Refresh);
            if (settings == null)
            {
                await _navigationService.MainPage.DisplayAlert("Settings", "No settings", "OK");
            }
            else
            {
                var settingsJson = JsonConvert.SerializeObject(settings, Formatting.Indented);
                await _navigationService.MainPage.DisplayAlert("Settings", settingsJson, "OK");
            }
            return true;
        }

        /// <summary>
        /// Leaves the scratch table holding one row: the current UTC time as text. Each step has
        /// its own try so a failure does not stop the next one, and the completion alert is shown
        /// regardless.
        /// </summary>
        private async Task WriteToDatabase()
        {
            ISQLiteConnectionWrapper sqlTestConnection = null;
            try
            {
                sqlTestConnection = _databaseConnectionProvider;
                // sqlite-net's CreateTable creates the table only when it is missing, so repeated
                // runs keep the existing table.
                sqlTestConnection.CreateTable<TestCardData>();
            }
            catch
            {

            }

            try
            {
                // Clears earlier rows so the following insert leaves exactly one timestamp row
                // when both steps succeed.
                sqlTestConnection.Execute("DELETE FROM TestCardData");
            }
            catch
            {

            }

            try
            {
                sqlTestConnection.Insert(new TestCardData(DateTime.UtcNow.ToString()));
            }
            catch
            {

            }

            await _navigationService.MainPage.DisplayAlert("Database Write Complete", "Database Write Complete", "OK");
        }

        /// <summary>
        /// Ensures the scratch table exists, then shows the Data values of all rows joined with no
        /// separator. An empty table gives an empty message, and any query failure shows the
        /// read-error alert.
        /// </summary>
        private async Task ReadFromDatabase()
        {
            ISQLiteConnectionWrapper sqlTestConnection = null;
            try
            {
                sqlTestConnection = _databaseConnectionProvider;
                sqlTestConnection.CreateTable<TestCardData>();
            }
            catch
            {
                
            }

            try
            {
                string result = string.Empty;
                var elements = sqlTestConnection.Query<TestCardData>("SELECT * FROM TestCardData");
                foreach (TestCardData d in elements)
                {
                    result += d.Data;
                }
                await _navigationService.MainPage.DisplayAlert("Database Read Complete", result, "OK");
            }
            catch
            {
                await _navigationService.MainPage.DisplayAlert("Database Read Error", "Database Read Error", "OK");
            }
        }

        private void LittleBoom()
        {
            Logger.LogDebug("Little boom! Handled Exception");
            try
            {
                throw new Exception("This is a test exception generated from within the app");
            }
            catch (Exception ex)
            {
                _errorReportingService.TrackError(ex);
            }
        }

        private void Boom()
        {
            Logger.LogDebug("Boom! Exception");
            throw new Exception("This is a test exception generated from within the app");
        }

        /// <summary>
        /// When the store returns null, a warning alert is shown first. Execution then continues,
        /// and Json.NET serializes null as the text "null" for the second alert.
        /// </summary>
        private async Task DisplayLockerStateStoreData()
        {
            try
            {
                var data = _lockerStateStore.GetAllLockerStateData();
                if (data == null)
                {
                    await _navigationService.MainPage.DisplayAlert("Locker State Store Read Complete", "NULL was returned - this could be a problem", "OK");
                }
                var stringData = JsonConvert.SerializeObject(data, Formatting.Indented);
                await _navigationService.MainPage.DisplayAlert("Locker State Store Data", stringData, "OK");
            }
            catch
            {
                await _navigationService.MainPage.DisplayAlert("Locker State Store Data", "Read Error", "OK");
            }
        }

        /// <summary>
        /// Same pattern as DisplayLockerStateStoreData, applied to every entry of the user
        /// preference store.
        /// </summary>
        private async Task DisplayUserPreferenceSqlStoreData()
        {
            try
            {
                var data = _userPreferenceStore.GetAll();
                if (data == null)
                {
                    await _navigationService.MainPage.DisplayAlert("User Preference Store Read Complete", "NULL was returned - this could be a problem", "OK");
                }
                var stringData = JsonConvert.SerializeObject(data, Formatting.Indented);
                await _navigationService.MainPage.DisplayAlert("User Preference Store Data", stringData, "OK");
            }
            catch
            {
                await _navigationService.MainPage.DisplayAlert("User Preference Store Data", "Read Error", "OK");
            }
        }

        /// <summary>
        /// Gets all deliveries from the delivery service with false as the argument and shows them
        /// as indented JSON, using the same null-warning pattern as the store dumps above.
        /// </summary>
        public async Task DisplayDeliveries()
        {
            try
            {
                var data = await _deliveryService.GetAllDeliveriesAsync(false);
                if (data == null)
                {
                    await _navigationService.MainPage.DisplayAlert("Delivery Data", "NULL was returned - this could be a problem", "OK");
                }
                var stringData = JsonConvert.SerializeObject(data, Formatting.Indented);
                await _navigationService.MainPage.DisplayAlert("Delivery Data", stringData, "OK");
            }
            catch
            {
                await _navigationService.MainPage.DisplayAlert("Locker State Store Data", "Read Error", "OK");
            }
        }

        /// <summary>
        /// Reads all locker state records and passes that same collection back to the store for
        /// deletion.
        /// </summary>
        private async Task DeleteLockerStateStoreData()
        {
            try
            {
                var data = _lockerStateStore.GetAllLockerStateData();
                _lockerStateStore.DeleteLockerStateData(data);
                await _navigationService.MainPage.DisplayAlert("Locker State Store Data", "Data Deleted", "OK");
            }
            catch
            {
                await _navigationService.MainPage.DisplayAlert("Door Status Store Data", "Delete Error", "OK");
            }
        }

        /// <summary>
        /// Clears the user preference store in one call. A thrown exception shows the delete-error
        /// alert instead of the success alert.
        /// </summary>
        private async Task DeleteUserPreferenceSqlStoreData()
        {
            try
            {
                _userPreferenceStore.RemoveAll();
                await _navigationService.MainPage.DisplayAlert("User Preference Store Data", "Data Deleted", "OK");
            }
            catch
            {
                await _navigationService.MainPage.DisplayAlert("User Preference Store Data", "Delete Error", "OK");
            }
        }

        /// <summary>
        /// Builds a text report with a key line and a data line for each cache key, writes it to
        /// the verbose log in 250-character pieces after the prefix, and returns the full text for
        /// display.
        /// </summary>
        private string GetMonkeyCacheData(string[] keys, string logPrefix)
        {
            var stringBuilder = new StringBuilder();
            foreach(var key in keys)
            {
                stringBuilder.AppendLine("Key - [" + key + "]");
                object dataObject = null;
                try
                {
                    // Reads each entry as object first. Encrypted entries are reported twice: once
                    // in their stored form, then as the value the cache helper returns for the
                    // same key.
                    dataObject = _barrel.Get<object>(key);
                    if(dataObject is EncryptedCacheData)
                    {
                        var encryptedString = JsonConvert.SerializeObject(dataObject, Formatting.Indented);
                        stringBuilder.AppendLine("Encrypted Data - [" + (encryptedString ?? "NULL") + "]");
                        dataObject = _cacheHelper.Get<object>(key);
                    }
                }
                catch (Exception)
                {
                    // If reading as object throws, the entry is retried as a string. If that also
                    // throws, a fixed message stands in for the value, so one bad key does not
                    // stop the report.
                    try
                    {
                        dataObject = _barrel.Get<string>(key);
                    }
                    catch
                    {
                        dataObject = "error reading as string";
                    }
                }
                var dataString = JsonConvert.SerializeObject(dataObject, Formatting.Indented);
                stringBuilder.AppendLine("Data - [" + (dataString ?? "NULL") + "]\r\n");
            }
            var returnValue = stringBuilder.ToString();

            Logger.LogVerbose(logPrefix);
            // Splits the report before logging. For example, a 600-character report is logged as
            // pieces of 250, 250 and 100 characters.
            var splitString = Split(returnValue, 250);
            foreach(var str in splitString)
            {
                Logger.LogVerbose(str);
            }
            return returnValue;
        }

        private async Task DisplayMonkeyCacheData()
        {
            // Only keys in the Active cache state are listed and passed to the report.
            var keys = _barrel.GetKeys(CacheState.Active).ToArray();
            var displayString = GetMonkeyCacheData(keys, "MonkeyCacheData:");
            await _navigationService.MainPage.DisplayAlert("MonkeyCache Data", displayString, "OK");
        }

        /// <summary>
        /// Ensures the LockerInfo table exists, then serializes every row from a raw query. The
        /// query is outside the try, so a query failure propagates out of the command.
        /// </summary>
        private async Task DisplayLockerInfoStoreData()
        {
            ISQLiteConnectionWrapper test = null;
            try
            {
                test = _databaseConnectionProvider;
                test.CreateTable<LockerInfo>();
            }
            catch
            {

            }

            var dataObject = JsonConvert.SerializeObject(test.Query<LockerInfo>("SELECT * FROM LockerInfo"));
            await _navigationService.MainPage.DisplayAlert("LockerInfoStoreSQLData Data", dataObject, "OK");
        }

        /// <summary>
        /// Yields consecutive substrings of at most maxChunkSize characters; the last one takes
        /// whatever remains. An empty string yields nothing, so the caller logs only the prefix.
        /// </summary>
        private IEnumerable<string> Split(string str, int maxChunkSize)
        {
            for (var i = 0; i < str.Length; i += maxChunkSize)
                yield return str.Substring(i, Math.Min(maxChunkSize, str.Length - i));
        }

        /// <summary>
        /// Stores five LockerInfo records through the locker info store. Loop index i (0 to 4)
        /// fills each numeric field and both string fields, with the first argument left at its
        /// default.
        /// </summary>
        private async Task AddRandomDataToMonkeyCache()
        {
            for (var i = 0; i < 5; i++)
            {
                var model = new LockerInfo(default, i, i, i, i, i.ToString(), i.ToString(), FieldSupportDoorConfiguration.RegularPlusFront);
                _lockerInfoSqlStore.Store(model);
            }
            await _navigationService.MainPage.DisplayAlert("Data Added To MonkeyCache", "Data Added To MonkeyCache", "OK");
        }

        /// <summary>
        /// Empties every entry in the barrel. StartMonkeyCacheFlush restores mode and environment
        /// after this call when the user asks for it.
        /// </summary>
        private async Task FlushMonkeyCache()
        {
            _barrel.EmptyAll();
            await _navigationService.MainPage.DisplayAlert("MonkeyCache Emptied", "MonkeyCache Emptied", "OK");
        }

        /// <summary>
        /// Overwrites the access token of each stored token with a fixed string and stores it back.
        /// A null token list skips the loop, but the alert still appears.
        /// </summary>
        private async Task CorruptAccessToken()
        {
            var tokens = _tokenStore.GetAll();
            if(tokens != null)
            {
                foreach (var token in tokens)
                {
                    token.AccessToken = "corrupted";
                    _tokenStore.Store(token);
                }
            }
            await _navigationService.MainPage.DisplayAlert("AccessToken corrupted", "AccessToken corrupted", "OK");
        }

        /// <summary>
        /// Replaces the cache entry "i" with the current local time. The time is written in
        /// round-trip "O" format, encrypted with the configured secret, and kept for 365 days.
        /// </summary>
        private async Task ExpireAccessToken()
        {
            var _secret = _appConfiguration.Secret;
            // Empties the existing entry before adding the new value.
            if (_barrel.Exists("i"))
            {
                _barrel.Empty("i");
            }

            var expirationDateTime = DateTime.Now;
            _barrel.Add("i", expirationDateTime.ToString("O").Encrypt(_secret), TimeSpan.FromDays(365));
            await _navigationService.MainPage.DisplayAlert("AccessToken expired", "AccessToken expired", "OK");
        }

        /// <summary>
        /// Flips the enabled flags first, enabling start and disabling stop, then cancels the token
        /// source if one is set.
        /// </summary>
        private void StopSampleTask()
        {
            SampleTaskHasStarted(false);
            _cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Loops 100 times with a 500 ms delay, so a run lasts at least 50 seconds. At i == 25,
        /// after about 13 seconds, it awaits one lock scan with a fresh cancellation source before
        /// the loop continues.
        /// </summary>
        private async Task StartSampleTask()
        {
            for(int i = 0; i < 100; i++)
            {
                await Task.Delay(500);
                if(i == 25)
                {
                    var cancellation = new CancellationTokenSource();
                    await _lockScanService.ScanLocks(null, cancellation);
                }
            }
        }

        /// <summary>
        /// Keeps the two commands mutually exclusive. Passing true disables start and enables stop,
        /// and passing false does the reverse.
        /// </summary>
        private void SampleTaskHasStarted(bool started)
        {
            StartSampleTaskCommandEnabled = !started;
            StopSampleTaskCommandEnabled = started;
        }

        /// <summary>
        /// Toggles the block by adding or removing the "blocked" suffix on the base URL and updates
        /// the button label to match. For example, a URL U becomes Ublocked and back again. The
        /// alert uses Application.Current.MainPage rather than the navigation service.
        /// </summary>
        private async Task<bool> BlockApi() {
            if (_appConfiguration.ApiBaseUrl.EndsWith("blocked"))
            {
                // Replace removes every occurrence of "blocked" in the URL, which restores it when
                // the suffix is the only occurrence.
                _appConfiguration.ApiBaseUrl = _appConfiguration.ApiBaseUrl.Replace("blocked", String.Empty);
                BlockApiToggleButtonText = "Block API";
                await Application.Current.MainPage.DisplayAlert("API Unblocked", "API can be used.", "OK");
            }
            else
            {
                _appConfiguration.ApiBaseUrl += "blocked";
                BlockApiToggleButtonText = "Unblock API";
                await Application.Current.MainPage.DisplayAlert("API Blocked", "API can not be used.", "OK");
            }
            return true;
        }
    }
}
