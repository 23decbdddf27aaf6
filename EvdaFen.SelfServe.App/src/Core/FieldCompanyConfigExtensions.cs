/*
 * Read-only shortcuts on a field company configuration: one reports the AppBoxProvisioning Enabled
 * flag, the other returns the configured JobBasedMode, which may be null.
 */
using EvdaFen.Enums;
using EvdaFen.SelfServe.Configuration;

namespace EvdaFen.SelfServe.App.Core
{
    public static class FieldCompanyConfigExtensions
    {
        public static bool HasBeenProvisioned(this FieldCompanyConfiguration fieldCompanyConfiguration)
        {
            return fieldCompanyConfiguration.AppBoxProvisioning.Enabled;
        }

        public static JobBasedMode? GetJobBasedMode(this FieldCompanyConfiguration fieldCompanyConfiguration)
        {
            return fieldCompanyConfiguration.JobBasedMode;
        }
    }
}
