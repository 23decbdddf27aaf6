/*
 * Opens the online help page through the injected launcher, choosing the URL by whether the user
 * is signed in. The help event is tracked before the URL is chosen. A launch failure is logged and
 * tracked as a help failure rather than thrown to the caller.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Security;
using EvdaFen.SelfServe.App.XamarinEssentials;
using EvdaFen.SelfServe.Core.Enums;

namespace EvdaFen.SelfServe.App.Workflows
{
    public class HelpSupportManager : IHelpSupportManager
    {
        private readonly ILogger _logger;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IXamarinLauncher _launcher;
        private readonly ISettingsService _settingsService;
        private readonly IAuthenticationService _authenticationService;

        public HelpSupportManager(
            ILogger logger,
            IAnalyticsAdapter analyticsAdapter,
            IAppConfiguration appConfiguration,
            IXamarinLauncher launcher,
            ISettingsService settingsService,
            IAuthenticationService authenticationService)
        {
            _logger = logger;
            _analyticsAdapter = analyticsAdapter;
            _appConfiguration = appConfiguration;
            _launcher = launcher;
            _settingsService = settingsService;
            _authenticationService = authenticationService;
        }

        public async Task BeginHelpAndSupport()
        {
            _logger.LogDebug(MethodBase.GetCurrentMethod().Name);

            _analyticsAdapter.TrackOnlineHelp();

            // Signed-in users get the HelpUrl setting and anonymous users get
            // HelpUrlForAnonymousUser. Both fall back to the configured HelpPageUrl. The Uri is
            // built before the try block, so only OpenAsync errors are caught below.
            Uri targetUrl = (await _authenticationService.IsUserAuthenticated())
                ? new Uri(_settingsService.GetStringSetting(Setting.HelpUrl, _appConfiguration.HelpPageUrl))
                : new Uri(_settingsService.GetStringSetting(Setting.HelpUrlForAnonymousUser, _appConfiguration.HelpPageUrl));

            try
            {
                await _launcher.OpenAsync(targetUrl);
            }
            catch (Exception ex)
            {
                _logger.LogError($"Exception launching help web page: {ex}");
                _analyticsAdapter.TrackOnlineHelpFailure();
            }
        }
    }
}
