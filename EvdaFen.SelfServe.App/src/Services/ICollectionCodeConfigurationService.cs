/*
 * Reads the job-based collection settings. GetJobBasedMode may return null; the other members
 * answer yes or no, or give the field company's collection code.
 */
using EvdaFen.Enums;

namespace EvdaFen.SelfServe.App.Services
{
    public interface ICollectionCodeConfigurationService
    {
        JobBasedMode? GetJobBasedMode();
        bool IsJobBasedSettingOn();
        bool IsJobBasedSettingsOnAndMixedModeFieldCompany();

        bool IsJobBasedSettingsOnAndOnlyModeFieldCompany();
        bool IsJobBasedSettingsOnAndFieldCompanyJobBasedEnabled();
        string GetFieldCompanyCollectionCode();
    }
}
