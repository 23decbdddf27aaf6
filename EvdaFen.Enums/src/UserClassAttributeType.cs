/*
 * Kinds of attribute a user class can carry, each tied to a fixed integer value.
 */
namespace EvdaFen.Enums
{
    public enum UserClassAttributeType
    {
        SecurityPrivilege = 1,
        Carrier = 2,
        FieldCompany = 3,
        Site = 4,
        Warehouse = 5,
        PostcodeSet = 6,
        Supplier = 7,
        ItemEventType = 8,
        ReportTree = 9,
        /// <summary>
        /// Value 10 is unassigned, so the numbering has a gap.
        /// </summary>
        TmsWarehouse = 11,
        ProductCategory = 12,
        Host = 13,
        CscWarehouse = 14,
        CscDepot = 15,
        Report = 16
    }
}
