/*
 * Flag bits 1, 2 and 4 combine; for example, Operator plus Management gives 5.
 */
namespace EvdaFen.Enums
{
    [System.Flags]
    public enum LsmEmployeeAccessRights
    {
        Operator = 1 << 0,
        Delivery = 1 << 1,
        Management = 1 << 2
    }
}
