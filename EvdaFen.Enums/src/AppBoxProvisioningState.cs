/*
 * Lists the provisioning states of an app box, with 0 for unknown.
 */
namespace EvdaFen.Enums
{
    public enum AppBoxProvisioningState
    {
        Unknown = 0,
        UnProvisioned = 1,
        Requested = 2,
        Forwarded = 3,
        Confirmed = 4,
        Error = 5
    }
}
