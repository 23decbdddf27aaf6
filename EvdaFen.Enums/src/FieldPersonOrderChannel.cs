/*
 * Channels a field person order can arrive through, each given an explicit value from 1 to 12 so
 * stored numbers stay fixed.
 */
namespace EvdaFen.Enums
{
    public enum FieldPersonOrderChannel
    {
        Locker = 1,
        Website = 2,
        WebService = 3,
        PDA = 4,
        WebsiteImport = 5,
        AdminSite = 6,
        AutoReplen = 7,
        /// <summary>
        /// SelfServe (8) is a separate value from SelfServeApp (11) and SelfServeWeb (12).
        /// </summary>
        SelfServe = 8,
        OrderManagement = 9,
        TransportManagement = 10,
        SelfServeApp = 11,
        SelfServeWeb = 12,
    }
}
