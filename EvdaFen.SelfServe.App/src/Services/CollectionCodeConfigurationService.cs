using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.Core.Enums;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Job-based collection (collecting with a collection code) is on when the app setting
    /// JobBasedOn is on (off when absent); how the field company uses it (only, mixed or
    /// disabled) and its collection code come from the company's configuration.
    /// </summary>
    public class CollectionCodeConfigurationService : ICollectionCodeConfigurationService
    {
        private readonly IApplicationController _applicationController;
        private readonly ISettingsService _settingsService;
        private readonly ILogger _logger;

        private static string ClassName => "[CollectionCodeConfigurationService]";

        public CollectionCodeConfigurationService(IApplicationController applicationController,
            ISettingsService settingsService,
            ILogger logger)
        {
            _applicationController = applicationController;
            _settingsService = settingsService;
            _logger = logger;
        }

        public JobBasedMode? GetJobBasedMode()
        {
            return _applicationController.FieldCompanyConfiguration?.JobBasedMode;
        }

        public bool IsJobBasedSettingOn()
        {
            var methodId = $"{ClassName}.[IsJobBasedSettingOn]";
            var jobBasedOn = _settingsService.GetBoolSetting(Setting.JobBasedOn, false);
            _logger.LogDebug($"{methodId} {jobBasedOn}");

            return jobBasedOn;
        }

        public bool IsJobBasedSettingsOnAndMixedModeFieldCompany()
        {
            return IsJobBasedSettingOn() && GetJobBasedMode() == JobBasedMode.Mixed;
        }

        public bool IsJobBasedSettingsOnAndOnlyModeFieldCompany()
        {
            return IsJobBasedSettingOn() && GetJobBasedMode() == JobBasedMode.Only;
        }

        /// <summary>
        /// The company has job-based collection when its mode is Only or Mixed.
        /// </summary>
        public bool IsJobBasedSettingsOnAndFieldCompanyJobBasedEnabled()
        {
            var mode = GetJobBasedMode();

            return IsJobBasedSettingOn() && (mode == JobBasedMode.Only || mode == JobBasedMode.Mixed);
        }

        public string GetFieldCompanyCollectionCode()
        {
            return _applicationController.FieldCompanyConfiguration?.CollectionCode;
        }
    }
}
