/*
 * Purposes a warehouse location can serve, from pick faces and storage to staging areas.
 */
namespace EvdaFen.Enums
{
    public enum WarehouseLocationType
    {
        PickFace = 1,
        Storage = 2,
        GoodsInPutawayStaging = 3,
        GoodsInQuarantineStaging = 4,
        GoldfishProcessing = 5,
        ReturnedItemsNotPreviouslyStocked = 6
    }
}
