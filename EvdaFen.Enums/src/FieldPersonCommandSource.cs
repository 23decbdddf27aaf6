/*
 * Sources a field person command can come from, counting up from SelfServeApp at 1 to Other at 6.
 */
namespace EvdaFen.Enums
{
    public enum FieldPersonCommandSource
    {
        SelfServeApp = 1,
        SelfServeWeb,
        AdminSite,
        OrderManagement,
        TransportManagement,
        Other,
    }
}
