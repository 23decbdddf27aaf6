/*
 * Runs a full sequential refresh of the signed-in user's data on a thread-pool task and reports
 * progress to the UI through MessagingCenter. The steps run in a fixed order because later calls
 * use the freshly loaded user info: user info, company configuration, dynamic access
 * configuration, scan image and settings, locker keys, then site and locker info when the user has
 * a site, then deliveries. A null from user info, either configuration or the site aborts the run
 * through SendError. The other steps only post a status message, sometimes pause two seconds, and
 * carry on. A run that starts ends with one RefreshCompletedResult message, and an exception
 * becomes a plain Error result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Common.Services.UserInfo;
using EvdaFen.SelfServe.App.Core;
using EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Tasks.Refresh;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.Core;
using EvdaFen.SelfServe.Core.Enums;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Tasks.Refresh
{
    public class RefreshDataTaskRunner : ITaskRunner
    {
        private readonly IEntityService<DynamicAccessConfiguration> _dynamicAccessConfigurationEntityService;
        private readonly IEntityService<FieldCompanyConfiguration> _configurationService;
        private readonly IEntityService<Site> _siteEntityService;
        private readonly IUserInfoService _userInfoService;
        private readonly IAppLockerKeyService _appLockerKeyService;
        private readonly IApplicationController _controller;
        private readonly ILogger _logger;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IDynamicScanImageService _dynamicScanImageService;
        private readonly IMessagingCenter _messagingCenter;
        private readonly ILockerInfoService _fieldUserSiteDoorLockInfoService;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IDeliveryInfoService _deliveryService;
        
        /// <summary>
        /// Consulted only when a step fails, to choose between Error and NoSignal.
        /// </summary>
        private readonly IConnectivityService _connectivityService;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Prefix added to the runner's debug log lines so they can be picked out.
        /// </summary>
        private static String ClassName
        {
            get { return "[RefreshDataTaskRunner]"; }
        }

        public RefreshDataTaskRunner(
            IEntityService<DynamicAccessConfiguration> dynamicAccessConfigurationEntityService,
            IEntityService<FieldCompanyConfiguration> configurationService,
            IEntityService<Site> siteEntityService,
            IUserInfoService userInfoService,
            IAppLockerKeyService appLockerKeyService,
            IApplicationController controller,
            ILogger logger,
            IAppConfiguration appConfiguration,
            IDynamicScanImageService dynamicScanImageService,
            IMessagingCenter messagingCenter,
            ILockerInfoService fieldUserSiteDoorLockInfoService,
            IAnalyticsAdapter analyticsAdapter,
            IDeliveryInfoService deliveryService,
            IConnectivityService connectivityService,
            ISettingsService settingsService
            )
        {
            _dynamicAccessConfigurationEntityService = dynamicAccessConfigurationEntityService;
            _configurationService = configurationService;
            _siteEntityService = siteEntityService;
            _userInfoService = userInfoService;
            _appLockerKeyService = appLockerKeyService;
            _controller = controller;
            _logger = logger;
            _appConfiguration = appConfiguration;
            _dynamicScanImageService = dynamicScanImageService;
            _messagingCenter = messagingCenter;
            _fieldUserSiteDoorLockInfoService = fieldUserSiteDoorLockInfoService;
            _analyticsAdapter = analyticsAdapter;
            _deliveryService = deliveryService;
            _connectivityService = connectivityService;
            _settingsService = settingsService;
        }

        public async Task Run(CancellationToken token)
        {
            var classNameAndMethod = $"{ClassName}.[Run] Performing Data Refresh";
            // The token also goes to Task.Run, so a run cancelled before the delegate starts
            // surfaces as a cancelled task from Run instead of as a completion message.
            await Task.Run(
                async () =>
                {
                    // Analytics failures are swallowed here so they can't stop the refresh.
                    try
                    {
                        _analyticsAdapter.TrackDebugLog("Running " + GetType().Name);
                    }
                    catch
                    {
                        // ignored
                    }

                    
                    try
                    {
                        var ret = new RefreshCompletedResult();

                        // Cancellation is checked only here; the exception is thrown inside the
                        // try, so it is caught below and reported as an Error result.
                        token.ThrowIfCancellationRequested();

                        //We need the controller to know that refreshing is in progress as we do not want to treat disconnect as user not logged in in this situation
                        _controller.RefreshInProgress = true;

                        SendStatusMessage(Resources.RefreshData_UpdatingUserInfo);

                        // Refresh has to finish before GetUserInfo so the read below returns the
                        // updated record rather than the previous one.
                        await _userInfoService.Refresh();

                        var userInfo = await _userInfoService.GetUserInfo(false);
                        ret.UserInfo = userInfo;

                        // Without user info nothing else can be keyed, so the run stops here;
                        // SendError picks Error or NoSignal from connectivity.
                        if (ret.UserInfo == null)
                        {
                            SendStatusMessage(Resources.RefreshData_FailedToLoadUserData);
                            SendError(ret);
                            return;
                        }

                        SendStatusMessage(Resources.RefreshData_GettingFieldCompanyConfig);
                        var fieldCompanyId = userInfo.FieldCompanyId.AsInt(0);

                        // RefreshAsync forces an API call, but if that call fails and a cached
                        // copy exists, the copy comes back. So null here means neither fresh nor
                        // cached data was available.
                        ret.FieldCompanyConfig = await _configurationService.RefreshAsync(fieldCompanyId);

                        if (ret.FieldCompanyConfig == null)
                        {
                            SendStatusMessage(Resources.RefreshData_FailedToLoadFieldCompanyConfig);
                            SendError(ret);
                            return;
                        }

                        SendStatusMessage(Resources.RefreshData_GettingUserConfig);

                          
                        ret.DynamicAccessConfig =
                            await _dynamicAccessConfigurationEntityService.RefreshAsync(
                                userInfo.FieldPersonId.AsInt(0)
                            );

                        if (ret.DynamicAccessConfig == null)
                        {
                            SendStatusMessage(Resources.RefreshData_FailedToLoadUserConfig);
                            SendError(ret);
                            return;
                        }

                        // A missing scan image doesn't abort the run: it posts a status, waits two
                        // seconds and continues with settings.
                        var imageRefreshResult =
                            await _dynamicScanImageService.GetDynamicScanImage(UserInfoExtensions.FieldCompanyId(userInfo), true);
                        if (imageRefreshResult == null)
                        {
                            SendStatusMessage(Resources.RefreshData_FailedToLoadDynamicScanImages);
                            await Task.Delay(2000);
                        }
                        // The online settings fetch comes before the DynamicAccessOn read below,
                        // so that read sees the refreshed values when the fetch succeeds.
                        var settingsRefreshResult = await _settingsService.GetSettingsAsync(AccessStrategy.Online);
                        if (settingsRefreshResult == null)
                        {
                            SendStatusMessage(Resources.RefreshData_FailedToLoadSettings);
                            await Task.Delay(2000);
                        }
                        var isDynamicAccessOn = _settingsService.GetBoolSetting(Setting.DynamicAccessOn, true);
                        _logger.LogDebug($"Dynamic Access On: {isDynamicAccessOn}");
                        if (isDynamicAccessOn)
                        {
                            // The runner is on a pool thread; the app's resources change on the main thread.
                            Device.BeginInvokeOnMainThread(App.SetLightTheme);
                        }
                        

                        SendStatusMessage(Resources.RefreshData_RefreshingFieldPersonKeys);

                        // The key refresh returns a flag; false is reported and followed by the
                        // same two-second pause, not treated as a failure.
                        var keyRefreshResult = await _appLockerKeyService.RefreshKeysForFieldPerson(
                            UserInfoExtensions.FieldPersonId(userInfo)
                        );
                        if (keyRefreshResult)
                        {
                            SendStatusMessage(Resources.RefreshData_KeysFound);
                        }
                        else
                        {
                            SendStatusMessage(Resources.RefreshData_NoKeysFound);
                            await Task.Delay(2000);
                        }
                        // The state is set to Ok before the site step; a later site failure passes
                        // this same object to SendError, which overwrites it.
                        ret.RetrievalResultState = DataRetrievalResultState.Ok;
                        // AsInt() here yields a nullable, so users whose SiteId gives no value
                        // skip the site and locker steps entirely.
                        var siteId = userInfo.SiteId.AsInt();

                        if (siteId.HasValue)
                        {
                            SendStatusMessage(Resources.RefreshData_RefreshingSiteInfo);

                            // The forced refresh's return value is ignored; GetEntity then reads
                            // the entry just saved, or a valid cached one, and only that result is
                            // checked.
                            await _siteEntityService.RefreshAsync(siteId.Value);
                            var site = await _siteEntityService.GetEntity(siteId.Value);

                            if (site == null)
                            {
                                SendStatusMessage(Resources.RefreshData_FailedToRefreshSite);
                                SendError(ret);
                                return;
                            }

                            // Refreshes locker info for the site and field person; its result is
                            // not checked, so this step can't fail the run.
                            await _fieldUserSiteDoorLockInfoService.GetLockerInfosAsync(
                                siteId.Value,
                                userInfo.FieldPersonId.AsInt(0),
                                AccessStrategy.Refresh,
                                "UserToken"
                                );
                        }

                        SendStatusMessage(Resources.RefreshData_LoadDeliveryInfo);
                        // Missing delivery data is reported but doesn't fail the run.
                        var deliveryInfo = await _deliveryService.GetAllDeliveriesAsync(true);

                        if (deliveryInfo == null)
                        {
                            SendStatusMessage(Resources.RefreshData_LoadDeliveryInfoNotFound);
                        }
                        else
                        {
                            SendStatusMessage(Resources.RefreshData_LoadDeliveryInfoFound);
                        }

                        SendStatusMessage(Resources.RefreshData_SuccessfullyVerifiedAllData);
                        SendCompleted(ret);
                    }
                    catch (Exception ex)
                    {
                        // Only the message is logged. The result sent here carries none of the
                        // partially loaded data and is always Error whatever the connectivity,
                        // unlike SendError.
                        _logger.LogError(ex.Message);
                        SendCompleted(
                            new RefreshCompletedResult
                            {
                                RetrievalResultState = DataRetrievalResultState.Error
                            }
                        );
                    }
                },
                token
            );
        }

        private void SendStatusMessage(String message)
        {
            var classNameAndMethod = ClassName + ".[SendStatusMessage]";
            // Each status message gets its own Guid, which the log line shows so a send can be
            // matched with its handling.
            var msg = new RefreshStatusMessage(message);
            _logger.LogDebug($"{classNameAndMethod} Sending RefreshStatusMessage ({msg.Guid}) message to be handled...");
            _messagingCenter.Send(msg, "RefreshStatusMessage");
        }

        /// <summary>
        /// The failure is reported as Error or NoSignal depending on connectivity at the moment it
        /// is sent. Whatever was loaded into the result so far is kept.
        /// </summary>
        private void SendError(RefreshCompletedResult result)
        {
            var classNameAndMethod = ClassName + ".[SendError]";
            result.RetrievalResultState = _connectivityService.IsConnected ? DataRetrievalResultState.Error : DataRetrievalResultState.NoSignal;

            _logger.LogDebug($"{classNameAndMethod} Sending RefreshCompletedResult ({result.Guid}) message to be handled...");
            // Errors use the same message name as SendCompleted, so subscribers tell success from
            // failure by RetrievalResultState.
            _messagingCenter.Send(result, "RefreshCompletedResult");
            
        }
        private void SendCompleted(RefreshCompletedResult result)
        {
            var classNameAndMethod = ClassName + ".[SendCompleted]";
            _logger.LogDebug($"{classNameAndMethod} Sending RefreshCompletedResult ({result.Guid}) message to be handled...");
            // Sends the result unchanged; the caller has already set its state.
            _messagingCenter.Send(result, "RefreshCompletedResult");
            
        }
    }
}
