/*
 * Lifecycle statuses for warehouse pallets with explicit integer values, covering stocked,
 * returned and pre-advised pallets.
 */
namespace EvdaFen.Enums
{
    public enum WarehousePalletStatus
    {
        /// <summary>
        /// Zero is NoEvent, so a default-initialised status reads as no event having occurred.
        /// </summary>
        NoEvent = 0,
        PalletCodeCreated = 1,
        PalletItemsScannedOk = 2,
        PalletItemsScannedWithMiscount = 3,
        PalletAssignedToLocation = 4,
        PalletDead = 5,
        PalletPreAdvice = 6,
        /// <summary>
        /// Return pallet statuses occupy values 7 to 12.
        /// </summary>
        ReturnPalletCodeCreated = 7,
        ReturnPalletItemsScanned = 8,
        ReturnPalletToLocation = 9,
        ReturnPalletScannedOutOfWarehouse = 10,
        ReturnPalletAwaitingRelease = 11,
        ReturnPalletReadyForRelease = 12,
        PalletPreAdviceUpdated = 13,
        PalletPreAdviceQualityCheckPassed = 14,
        PalletPreAdviceQualityCheckFailed = 15,
        PalletPicked = 16,
        PalletGivenNewDate = 17
    }
}
