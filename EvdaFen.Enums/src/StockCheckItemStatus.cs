/*
 * Numbers the status of an item in a stock check from 1 to 29 with no gaps. No member is 0, so
 * default(StockCheckItemStatus) matches none, and Enum.IsDefined returns false for it.
 */
namespace EvdaFen.Enums
{
    public enum StockCheckItemStatus
    {
        ItemOk = 1,
        CountOk = 2,
        SerialItemDoesntExist = 3,
        SerialHasIncorrectSku = 4,
        SerialHasIncorrectLocation = 5,
        SerialHasIncorrectItemStatus = 6,
        CountLessThanInSystem = 7,
        CountMoreThanInSystem = 8,
        PresentOnDatabaseNotScanned = 9,
        MarkedOnDatabaseLostDamage = 10,
        AddFoundItemDamagedItemRepairedToOriginalLocation = 11,
        AddFoundItemDamagedItemRepaired = 12,
        IncorrectSku = 13,
        PackQtyError = 14,
        /// <summary>
        /// The SerialItemDoesntExist variants run from 15 to 22, apart from the plain
        /// SerialItemDoesntExist at 3, so a check for 3 matches none of them.
        /// </summary>
        SerialItemDoesntExistLost = 15,
        SerialItemDoesntExistQuarantine = 16,
        SerialItemDoesntExistPicked = 17,
        SerialItemDoesntExistIntransit = 18,
        SerialItemDoesntExistManualPick = 19,
        SerialItemDoesntExistInvalidPalletMovement = 20,
        SerialItemDoesntExistAwaitingEngineerCollect = 21,
        SerialItemDoesntExistAwaitingCourierCollect = 22,
        ScannedNotFoundButAddedToSystem = 23,
        ItemPresentNotScannedButMovedToLost = 24,
        StockAddedError = 25,
        PickedInError = 26,
        BookedInInError = 27,
        AdjustedByCustomerRequest = 28,
        ReplenishedInError = 29
    }
}
