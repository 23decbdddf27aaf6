using System;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.UserInfo;
using EvdaFen.SelfServe.App.Core;
using EvdaFen.SelfServe.App.Security;
using EvdaFen.SelfServe.Configuration;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// One config retrieval. Without a session the result asks for a sign-in. Offline, or with a
    /// session that can't be renewed offline, the stored user and configuration are used and the
    /// result is stale, or no signal when nothing is stored. Online, both are loaded (from a
    /// cache that is still valid, or the server) and a missing one makes the result an error.
    /// </summary>
    public class ConfigRetrievalService : IConfigRetrievalService
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IUserInfoService _userInfoService;
        private readonly IEntityService<FieldCompanyConfiguration> _fieldCompanyConfigurationService;
        private readonly IConnectivityService _connectivityService;
        private readonly ILogger _logger;

        private static string ClassName => "[ConfigRetrievalService]";

        public ConfigRetrievalService(IAuthenticationService authenticationService,
            IUserInfoService userInfoService,
            IEntityService<FieldCompanyConfiguration> fieldCompanyConfigurationService,
            IConnectivityService connectivityService,
            ILogger logger)
        {
            _authenticationService = authenticationService;
            _userInfoService = userInfoService;
            _fieldCompanyConfigurationService = fieldCompanyConfigurationService;
            _connectivityService = connectivityService;
            _logger = logger;
        }

        public async Task<ConfigRetrievalResult> RetrieveConfig(Action<string> reportStatus)
        {
            var methodId = $"{ClassName}.[RetrieveConfig]";
            var result = new ConfigRetrievalResult();

            try
            {
                var authenticationState = await _authenticationService.GetAuthenticatedState();
                _logger.LogDebug($"{methodId} Authentication state: {authenticationState}");

                // Without a session nothing is loaded, so no stored user or configuration is
                // returned to someone who hasn't signed in.
                if (authenticationState == AuthenticationState.Unauthenticated)
                {
                    return result.RequiresAuthentication();
                }

                // A stale session counts as offline even when connected: it can't be renewed, so
                // the same flag goes to both loads below.
                var offline = authenticationState == AuthenticationState.Stale || !_connectivityService.IsConnected;

                reportStatus?.Invoke(Resources.RefreshData_UpdatingUserInfo);
                var userInfo = await _userInfoService.GetUserInfo(offline);
                // Offline with nothing stored is reported as no signal rather than as an error.
                if (offline && userInfo == null)
                {
                    _logger.LogDebug($"{methodId} Offline with no stored user");
                    return result.NoSignal();
                }

                // Online, a null user is still set on the result, and the configuration isn't
                // requested because it is looked up by the user's company.
                result.SetUserInfo(userInfo);
                if (userInfo == null)
                {
                    _logger.LogDebug($"{methodId} The user could not be loaded");
                    return result;
                }

                reportStatus?.Invoke(Resources.RefreshData_GettingFieldCompanyConfig);
                var fieldCompanyConfiguration = await _fieldCompanyConfigurationService.GetEntity(userInfo.FieldCompanyId.AsInt(0), offline);
                if (offline && fieldCompanyConfiguration == null)
                {
                    _logger.LogDebug($"{methodId} Offline with no stored configuration");
                    return result.NoSignal();
                }

                // Online, a null configuration is still set here; the result decides the error
                // state from it.
                result.SetFieldCompanyConfig(fieldCompanyConfiguration);

                // The stale mark is added only after both values are set, so a stale result always
                // holds a user and a configuration.
                if (offline)
                {
                    _logger.LogDebug($"{methodId} Offline - using the stored configuration");
                    result.ConfigWillBeStale();
                }
            }
            catch (Exception e)
            {
                _logger.LogError($"{methodId} Config retrieval failed: {e}");
                return result.Error();
            }

            // Early returns skip this log line.
            _logger.LogDebug($"{methodId} Completed: {result.DataRetrievalResultState}");
            return result;
        }
    }
}
