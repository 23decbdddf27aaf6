/*
 * StandardSeldavanReferenceGeneration is 0, so an unset value reads as that process.
 */
namespace EvdaFen.Enums
{
    public enum SupplierOrderReceivingProcessType
    {
        StandardSeldavanReferenceGeneration = 0,
        NoSeldavanReferences = 1
    }
}
