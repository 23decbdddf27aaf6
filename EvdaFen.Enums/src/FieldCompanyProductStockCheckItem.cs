/*
 * Outcomes for one item in a stock check, numbered 1 to 29 without gaps. They cover scan and count
 * results, the ways a scanned serialised item was not found, and adjustments recorded afterwards.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyProductStockCheckItem
  {
    SerialisedItemScannedOK = 1,
    CountEnteredCountOK = 2,
    SerialisedItemItemScannedNotFound = 3,
    SerialisedItemItemSKUIncorrect = 4,
    SerialisedItemItemInIncorrectLocation = 5,
    SerialisedItemItemStatusIsnotInStock = 6,
    CountEnteredLessEnteredThaniSystem = 7,
    CountEnteredMoreEnteredThanInSystem = 8,
    SerialisedItemItemPresentOnSystemButNotscanned = 9,
    ThisItemHasBeenMarkedtoLostDamage = 10,
    ThisItemHasBeenAddedToOriginalLocation = 11,
    ThisItemHasBeenAddedToLocation = 12,
    ThisItemHasBeenMarkedToIncorrectSKU = 13,
    ThisItemHasbeenMarkedToPackQuantityError = 14,
    /// <summary>
    /// Values 15 to 22 divide the not-found outcome of 3 by the item's recorded state, such as
    /// lost, quarantine, picked or in transit.
    /// </summary>
    SerialisedItemItemScannedNotFoundLost = 15,
    SerialisedItemItemScannedNotFoundQuarantine = 16,
    SerialisedItemItemScannedNotFoundPicked = 17,
    SerialisedItemItemScannedNotFoundIntransit = 18,
    SerialisedItemItemScannedNotFoundManualPick = 19,
    SerialisedItemItemScannedNotFoundInvalidPalletMovement = 20,
    SerialisedItemItemScannedNotFoundAwaitingEngineerCollect = 21,
    SerialisedItemItemScannedNotFoundAwaitingCourierCollect = 22,
    ScannedNotFoundButAddedToSystem = 23,
    ItemPresentNotScannedButMovedToLost = 24,
    ThisItemHasBeenMarkedToStockAddedError = 25,
    ThisItemHasBeenPickedInError = 26,
    ThisItemHasBeenBookedInInError = 27,
    ThisItemHasBeenAdjustedByCustomerRequest = 28,
    /// <summary>
    /// The highest value is 29, so a new outcome should use 30 or above to avoid creating an alias
    /// of an existing name.
    /// </summary>
    ThisItemHasBeenReplenishedInError = 29
  }
}
