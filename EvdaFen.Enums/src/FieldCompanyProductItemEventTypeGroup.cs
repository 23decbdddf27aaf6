namespace EvdaFen.Enums
{
  /// <summary>
  /// Represents a logical grouping of Event Type categories
  /// </summary>
  public enum FieldCompanyProductItemEventTypeGroup
  {
    /// <summary>
    /// NotSet is 0, so a default group means no group has been chosen.
    /// </summary>
    NotSet = 0,

    /// <summary>
    /// Events that occur whilst the product item is in the warehouse and in the control of Evdafen
    /// </summary>
    InWarehouseEvents = 1,

    /// <summary>
    /// A sub-section of events that occur whilst the product item is in the warehouse
    /// </summary>
    RequiresInvestigation = 2,

    /// <summary>
    /// A sub-section of events that occur whilst the product item is in the warehouse
    /// </summary>
    GoodsIn = 3,

    /// <summary>
    /// A sub-section of events that occurring whilst the product item is in the warehouse
    /// </summary>
    GoodsOut = 4,

    /// <summary>
    /// A sub-section of events that occur whilst the product item is in the warehouse
    /// </summary>
    NonStock = 5,

    /// <summary>
    /// Events that apply to the Goldfish tote that a FCP is inside, rather than a FCP itself.
    /// </summary>
    ItemIsAGoldfishTote = 6,

    /// <summary>
    /// Events that apply to Goldfish items stored in a Goldfish tote, and they have their own lifecycle hence the event group
    /// </summary>
    ItemIsAGoldfishItem = 7,

    /// <summary>
    /// Return a group of event types to reflect a positive stock adjustment.
    /// </summary>
    PositiveStockAdjustment = 8,

    /// <summary>
    /// Return a group of event types to reflect a negative stock adjustment.
    /// </summary>
    NegativeStockAdjustment = 9,

    /// <summary>
    /// A group for marking stock items that can never be finished and so have quarantined or bonded statuses.
    /// </summary>
    QuarantinedOrBondedStatuses = 10,

    /// <summary>
    /// A group for returning an item that has a current status of In Stock.
    /// </summary>
    CurrentlyInStock = 11,

    /// <summary>
    /// A group for event types reached by items that have reached the end of their life.
    /// </summary>
    EndOfLife = 12,

    /// <summary>
    /// A group for event types reached by items that have been consumed in kitting processes.
    /// </summary>
    ConsumedInKitting = 13,

    /// <summary>
    /// A group for event types reached by items that have successfully been picked but still await collection from a pickup location.
    /// </summary>
    PickedItemAwaitingCollectionFromPudo = 14,

    /// <summary>
    /// A group for event types reached by items that have successfully been created through kitting.
    /// </summary>
    FinishedKittedItems = 15,

    /// <summary>
    /// A group for returning stock items that are in stock but are part of a vanventory.
    /// </summary>
    InStockVanventory = 16,

    /// <summary>
    /// A group for any event types that are related to pallet movements.
    /// </summary>
    ItemIsOnAPallet = 17,

    /// <summary>
    /// A group for any event types that represent positive stock adjustments
    /// </summary>
    Positive = 21,

    /// <summary>
    /// A group for any event types that represent negative stock adjustments
    /// </summary>
    Negative = 22,

    /// <summary>
    /// A group for any event types that represent the picking of an item
    /// </summary>
    Picked = 26,

    /// <summary>
    /// A group for any event types that represent pallet movements
    /// </summary>
    PalletMovement = 27,

    /// <summary>
    /// Represents all events that are associated with Third Party Virtual Stock
    /// </summary>
    InStockThirdPartyVirtualStock = 28
  }
}
