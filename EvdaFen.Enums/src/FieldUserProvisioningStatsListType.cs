/*
 * Lists of field user provisioning stats, counting up from Provisioned at 0 to SearchResult at 5.
 */
namespace EvdaFen.Enums
{
    public enum FieldUserProvisioningStatsListType
    {
        Provisioned = 0,
        Unprovisioned,
        CannotBeProvisioned,
        Requested,
        Errors,
        SearchResult
    }
}
