/*
 * Drives the screen shown while the app's configuration is retrieved or refreshed, and turns
 * progress and result messages into heading, status, error and button state. On appearing it first
 * subscribes to four messaging-center message types and to connectivity changes, and only then
 * asks App to refresh or retrieve configuration. That order lets the messages the started work
 * publishes reach this instance. Error and NoSignal results show an error, reveal Retry and decide
 * whether Continue is offered. A connectivity change recomputes the offline and retry state, and
 * it retries at once if a failure left Retry showing. Subscriptions are dropped on disappearing,
 * so appearing and disappearing must stay paired.
 */
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.PlatformInterfaces;
using EvdaFen.SelfServe.App.Common.Services;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Core;
using EvdaFen.SelfServe.App.Security;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Tasks.Refresh;
using EvdaFen.SelfServe.App.Tasks.RetrieveConfig;
using EvdaFen.SelfServe.App.ViewModels;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.RefreshData
{
    public class RefreshDataViewModel : ViewModelBase
    {
        private readonly IApplicationController _applicationController;
        private readonly IAuthenticationService _authenticationService;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IAppVersionProvider _appVersionProvider;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IBackgroundTaskStarter _backgroundTaskStarter;
        private readonly IConnectivityService _connectivityService;
        private readonly IAppModeService _appModeService;

        private string _heading;
        private string _statusMessage;
        private string _errorMessage;

        private bool _isRetryVisible;
        private bool _isOffline;

        private bool _canRetry;
        private bool _isContinueVisible;

        private Command _retryCommand;
        private Command _continueCommand;

        /// <summary>
        /// Prefix for log and analytics text; it evaluates to "[RefreshDataViewModel]".
        /// </summary>
        private static string ClassName
        {
            get { return $"[{nameof(RefreshDataViewModel)}]"; }
        }

        /// <summary>
        /// Production mode shows the literal "Version" before the version number; any other mode
        /// shows the configured environment name in that place.
        /// </summary>
        public string VersionText
        {
            get
            {
                return _appModeService.GetMode() == AppMode.Production
                    ? $"Version : {_appVersionProvider.Version}"
                    : $"{_appConfiguration.Environment} : {_appVersionProvider.Version}";
            }
        }

        public string Heading
        {
            get => _heading;
            set => SetProperty(ref _heading, value);
        }

        public string StatusMessage
        {
            get => _statusMessage;
            set => SetProperty(ref _statusMessage, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public bool IsRetryVisible
        {
            get => _isRetryVisible;
            set => SetProperty(ref _isRetryVisible, value);
        }

        public bool IsContinueVisible
        {
            get => _isContinueVisible;
            set => SetProperty(ref _isContinueVisible, value);
        }

        public bool IsOffline
        {
            get => _isOffline;
            private set => SetProperty(ref _isOffline, value);
        }

        /// <summary>
        /// SetProperty returns true only on a real change, so RetryCommand is told to re-query its
        /// CanExecute (which reads CanRetry) only when the answer can differ.
        /// </summary>
        public bool CanRetry
        {
            get => _canRetry;
            private set
            {
                if (SetProperty(ref _canRetry, value))
                {
                    RetryCommand.ChangeCanExecute();
                }
            }
        }

        public Command RetryCommand
        {
            get => _retryCommand;
            set => SetProperty(ref _retryCommand, value);
        }

        public Command ContinueCommand
        {
            get => _continueCommand;
            set => SetProperty(ref _continueCommand, value);
        }

        public RefreshDataViewModel(IApplicationController applicationController,
            IAuthenticationService authenticationService,
            IAppConfiguration appConfiguration,
            IAppVersionProvider appVersionProvider,
            IMessagingCenter messagingCenter,
            IAnalyticsAdapter analyticsAdapter,
            IBackgroundTaskStarter backgroundTaskStarter,
            IConnectivityService connectivityService,
            IAppModeService appModeService)
        {
            _applicationController = applicationController;
            _authenticationService = authenticationService;
            _appConfiguration = appConfiguration;
            _appVersionProvider = appVersionProvider;
            _messagingCenter = messagingCenter;
            _analyticsAdapter = analyticsAdapter;
            _backgroundTaskStarter = backgroundTaskStarter;
            _connectivityService = connectivityService;
            _appModeService = appModeService;

            Heading = Resources.RefreshDataViewModel_InitialHeading;
            // RetryCommand must exist before CanRetry is first set, because the CanRetry setter
            // calls RetryCommand.ChangeCanExecute. Init runs CheckConnectivity after this
            // constructor, so the order holds.
            RetryCommand = CommandFactory.Create(Retry, () => CanRetry);
            ContinueCommand = CommandFactory.Create(Continue);
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // IsRetryVisible is still false here, so this only sets IsOffline and CanRetry and
            // never fires an automatic retry.
            CheckConnectivity();
        }

        /// <summary>
        /// Resets the screen before a new attempt; hiding Retry also stops CheckConnectivity from
        /// retrying again until another failure shows it.
        /// </summary>
        private void ClearStatus()
        {
            StatusMessage = null;
            ErrorMessage = null;
            IsRetryVisible = false;
            IsContinueVisible = false;
        }

        /// <summary>
        /// Starts a background config retrieval; its outcome comes back later through the
        /// ConfigRetrievalResult subscription, not from this call.
        /// </summary>
        private void Retry()
        {
            var methodId = $"{ClassName}.[{nameof(Retry)}]";
            ClearStatus();

            _analyticsAdapter.TrackDebugLog($"{ClassName}.[{nameof(Retry)}]");

            Logger.LogDebug($"{methodId} StartConfigRetrieval");
            _backgroundTaskStarter.StartConfigRetrieval();
        }

        private void Continue()
        {
            Controller.ShowHomePage();
        }

        /// <summary>
        /// IsOffline and CanRetry are always opposites, both taken from the connectivity service.
        /// </summary>
        private void CheckConnectivity()
        {
            // Determine whether to display retry button
            IsOffline = !_connectivityService.IsConnected;
            CanRetry = _connectivityService.IsConnected;

            // If they are already waiting to retry then retry immediately
            if (IsRetryVisible && CanRetry)
            {
                RetryCommand.Execute(null);
            }
        }

        public override void OnAppearing()
        {
            SubscribeToEvents();

            // Chooses a refresh when the user asked for one through the App flag; otherwise a
            // plain retrieval runs.
            if (App.ManualRefreshRequestedByUser)
            {
                App.DoRefreshConfig(requestedByUser: false);
            }
            else
            {
                App.DoRetrieveConfig();
            }

            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            // Connectivity.ConnectivityChanged is a static event, so without removing the handler
            // it would keep this instance alive and keep running CheckConnectivity after the page
            // has gone.
            UnsubscribeFromEvents();
            base.OnDisappearing();
        }

        /// <summary>
        /// Any progress message moves the heading from the initial text to the verifying text.
        /// </summary>
        private void UpdateStatusMessage(string message)
        {
            Heading = Resources.RefreshDataViewModel_VerifyingHeading;
            StatusMessage = message;
        }

        /// <summary>
        /// Ok, UnAuthenticated and StaleConfig leave the screen unchanged. Error and NoSignal
        /// differ only in the message. Continue is offered only when a field company configuration
        /// is already loaded; for example, a first-run failure with none loaded shows only Retry.
        /// </summary>
        private void HandleConfigRetrievalResult(ConfigRetrievalResult result)
        {
            switch (result.DataRetrievalResultState)
            {
                case DataRetrievalResultState.Ok:
                    break;

                case DataRetrievalResultState.Error:
                    ErrorMessage = Resources.RefreshDataViewModel_VerifyError;
                    IsRetryVisible = true;
                    CanRetry = _connectivityService.IsConnected;
                    IsContinueVisible = _applicationController.FieldCompanyConfiguration != null;
                    break;

                case DataRetrievalResultState.NoSignal:
                    ErrorMessage = Resources.RefreshDataViewModel_CommsError;
                    IsRetryVisible = true;
                    CanRetry = _connectivityService.IsConnected;
                    IsContinueVisible = _applicationController.FieldCompanyConfiguration != null;
                    break;

                case DataRetrievalResultState.UnAuthenticated:
                case DataRetrievalResultState.StaleConfig:
                    break;
            }
        }

        /// <summary>
        /// Matches the retrieval handler except that Continue is always offered after a refresh
        /// failure. The NoSignal case takes retry availability from Xamarin.Essentials
        /// Connectivity.NetworkAccess being Internet rather than from the connectivity service.
        /// </summary>
        private void HandleConfigRefreshResult(RefreshCompletedResult result)
        {
            switch (result.RetrievalResultState)
            {
                case DataRetrievalResultState.Ok:
                    break;

                case DataRetrievalResultState.Error:
                    ErrorMessage = Resources.RefreshDataViewModel_VerifyError;
                    IsRetryVisible = true;
                    CanRetry = _connectivityService.IsConnected;
                    IsContinueVisible = true;
                    break;

                case DataRetrievalResultState.NoSignal:
                    ErrorMessage = Resources.RefreshDataViewModel_CommsError;
                    IsRetryVisible = true;
                    CanRetry = Connectivity.NetworkAccess == NetworkAccess.Internet;
                    IsContinueVisible = true;
                    break;

                case DataRetrievalResultState.UnAuthenticated:
                case DataRetrievalResultState.StaleConfig:
                    break;
            }
        }

        private void SubscribeToEvents()
        {
            var methodId = $"{ClassName}.[{nameof(SubscribeToEvents)}]";

            // Each subscription is keyed by this instance, the message type and its type name,
            // which the Unsubscribe calls must repeat exactly. The message Guid is logged to trace
            // individual messages.
            _messagingCenter.Subscribe<RefreshStatusMessage>(this, nameof(RefreshStatusMessage), message =>
            {
                Logger.LogDebug($"{methodId} Subscription for [{nameof(RefreshStatusMessage)}] invoked for message id {message.Guid}.");
                UpdateStatusMessage(message.Message);
            });

            _messagingCenter.Subscribe<RetrieveConfigStatusMessage>(this, nameof(RetrieveConfigStatusMessage), message =>
            {
                Logger.LogDebug($"{methodId} Subscription for [{nameof(RetrieveConfigStatusMessage)}] invoked for message id {message.Guid}.");
                UpdateStatusMessage(message.Message);
            });

            _messagingCenter.Subscribe<ConfigRetrievalResult>(this, nameof(ConfigRetrievalResult), message =>
            {
                Logger.LogDebug($"{methodId} Subscription for [{nameof(ConfigRetrievalResult)}] invoked for message id {message.Guid}.");
                HandleConfigRetrievalResult(message);
            });

            _messagingCenter.Subscribe<RefreshCompletedResult>(this, nameof(RefreshCompletedResult), message =>
            {
                Logger.LogDebug($"{methodId} Subscription for [{nameof(RefreshCompletedResult)}] invoked for message id {message.Guid}.");
                HandleConfigRefreshResult(message);
            });

            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        private void UnsubscribeFromEvents()
        {
            var methodId = $"{ClassName}.[{nameof(UnsubscribeFromEvents)}]";
            Logger.LogDebug($"{methodId} Entered method");

            _messagingCenter.Unsubscribe<RefreshStatusMessage>(this, nameof(RefreshStatusMessage));
            _messagingCenter.Unsubscribe<RetrieveConfigStatusMessage>(this, nameof(RetrieveConfigStatusMessage));
            _messagingCenter.Unsubscribe<ConfigRetrievalResult>(this, nameof(ConfigRetrievalResult));
            _messagingCenter.Unsubscribe<RefreshCompletedResult>(this, nameof(RefreshCompletedResult));

            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;

            Logger.LogDebug($"{methodId} Completed");
        }

        /// <summary>
        /// Raised by Xamarin.Essentials on any network change; it simply re-runs the same check
        /// used at Init.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            CheckConnectivity();
        }
    }
}
