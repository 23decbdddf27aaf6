namespace EvdaFen.Enums
{
  /// <summary>
  /// NoEvent is 0, so an unset event type reads as no event. Values are shared codes and must not
  /// be renumbered.
  /// </summary>
  public enum FieldCompanyProductItemEventType
  {
    /// <summary>
    /// No event has occured
    /// </summary>
    NoEvent = 0,
    /// <summary>
    /// Goods In Loose
    /// </summary>
    GoodsInLoose = 1,
    /// <summary>
    /// Goods In Bulk
    /// </summary>
    GoodsInBulk = 2,
    /// <summary>
    /// Goods In Scan To Pallet
    /// </summary>
    GoodsInScanToPallet = 3,
    /// <summary>
    /// Goods In Pallet To Location
    /// </summary>
    GoodsInPalletToLocation = 4,
    /// <summary>
    /// In Pick
    /// </summary>
    InPick = 5,
    /// <summary>
    /// Goods Out Serial Scan
    /// </summary>
    GoodsOutSerialScan = 6,
    /// <summary>
    /// Goods Out Bulk Pick
    /// </summary>
    GoodsOutBulkPick = 7,
    /// <summary>
    /// Stock Check
    /// </summary>
    StockCheck = 8,
    /// <summary>
    /// Quarantine
    /// </summary>
    Quarantine = 9,
    /// <summary>
    /// Label Reprint
    /// </summary>
    LabelReprint = 10,
    /// <summary>
    /// SKU Changed
    /// </summary>
    SKUChanged = 11,
    /// <summary>
    /// Location Changed
    /// </summary>
    LocationChanged = 12,
    /// <summary>
    /// Put Back To Stock
    /// </summary>
    PutBackToStock = 13,
    /// <summary>
    /// Return Item To Stock As Good
    /// </summary>
    ReturnItemToStockAsGood = 14,
    /// <summary>
    /// Scanned To Tote Label
    /// </summary>
    ScannedToToteLabel = 15,
    /// <summary>
    /// Tote Label Scan
    /// </summary>
    ToteLabelScan = 16,
    /// <summary>
    /// Item Pre-Advised
    /// </summary>
    ItemPreAdvised = 17,
    /// <summary>
    /// Tote To Tote Movement
    /// </summary>
    ToteToToteMovement = 18,
    /// <summary>
    /// Returns Item Scanned In
    /// </summary>
    ReturnsItemScannedIn = 19,
    /// <summary>
    /// Returns Scan To Pallet
    /// </summary>
    ReturnsScanToPallet = 20,
    /// <summary>
    /// Returns Pallet To Location
    /// </summary>
    ReturnsPalletToLocation = 21,
    /// <summary>
    /// Returns Scanned Out Of Warehouse
    /// </summary>
    ReturnsScannedOutOfWarehouse = 22,
    /// <summary>
    /// Returns Scan As Unknown Item
    /// </summary>
    ReturnsScanAsUnknownItem = 23,
    /// <summary>
    /// Returns SKU Corrected
    /// </summary>
    ReturnsSKUCorrected = 24,
    /// <summary>
    /// Returns Awaiting Release From Warehouse
    /// </summary>
    ReturnsAwaitingReleaseFromWarehouse = 25,
    /// <summary>
    /// Returns Ready For Release From Warehouse
    /// </summary>
    ReturnsReadyForReleaseFromWarehouse = 26,
    /// <summary>
    /// Stock Off
    /// </summary>
    StockOff = 27,
    /// <summary>
    /// In Transit To Warehouse or FSL
    /// </summary>
    InTransitToWarehouseOrFSL = 28,
    /// <summary>
    /// Awaiting Engineer Collect
    /// </summary>
    AwaitingEngineerCollect = 29,
    /// <summary>
    /// Engineer Collected
    /// </summary>
    EngineerCollected = 30,
    /// <summary>
    /// Awaiting Courier Collect
    /// </summary>
    AwaitingCourierCollect = 31,
    /// <summary>
    /// Courier Collected
    /// </summary>
    CourierCollected = 32,
    /// <summary>
    /// Lost
    /// </summary>
    Lost = 33,
    /// <summary>
    /// Damaged
    /// </summary>
    Damaged = 34,
    /// <summary>
    /// Item Rerouted To Repairer
    /// </summary>
    ItemReroutedToRepairer = 35,
    /// <summary>
    /// Unable to Reroute To Repairer
    /// </summary>
    UnableToRerouteToRepairer = 36,
    /// <summary>
    /// Bonded
    /// </summary>
    Bonded = 37,
    /// <summary>
    /// Customer Requested Removal From System
    /// </summary>
    CustomerRequestedRemovalFromSystem = 38,
    /// <summary>
    /// Manual Pick
    /// </summary>
    ManualPick = 39,

    /// <summary>
    /// Cancelled - Booked in Bulk in Error
    /// </summary>
    CancelledBookedInBulkInError = 40,
    /// <summary>
    /// Invalid - Pallet Movement
    /// </summary>
    InvalidPalletMovement = 41,
    /// <summary>
    /// Repair/Refurb Returned From Repairer/End Of Life Cycle
    /// </summary>
    RepairRefurbReturnedFromRepairerEndOfLifeCycle = 42,
    /// <summary>
    /// Incorrect SKU
    /// </summary>
    IncorrectSKU = 43,
    /// <summary>
    /// Pack Qty Error
    /// </summary>
    PackQtyError = 44,
    /// <summary>
    /// Item with incorrect SKU marked to lost item in stock
    /// </summary>
    ItemWithIncorrectSKUMarkedToLost = 45,
    /// <summary>
    /// Item removed as unusable pallet never scanned to a location
    /// </summary>
    ItemRemovedAsUnusablePalletNeverScannedToLocation = 46,
    /// <summary>
    /// Vanventory Goods In
    /// </summary>
    VanventoryGoodsIn = 47,
    /// <summary>
    /// Vanventory Goods Out
    /// </summary>
    VanventoryGoodsOut = 48,
    /// <summary>
    /// Vanventory Stock Check
    /// </summary>
    VanventoryStockCheck = 49,
    /// <summary>
    /// NSH01 - Hold Item (Request serial number update)
    /// </summary>
    NSH01HoldItemRequestSerialNumberUpdate = 50,
    /// <summary>
    /// NSH02 -  Hold Item (Blank Seldavan Number)
    /// </summary>
    NSH02HoldItemBlankSeldavanNumber = 51,
    /// <summary>
    /// NSH03 - Hold Item (Duplicate Seldavan Number)
    /// </summary>
    NSH03DuplicateSeldavanNumber = 52,
    /// <summary>
    /// NSH04 - Lost (store with no further tracking events)
    /// </summary>
    NSH04LostWithNoFurtherTrackingEvents = 53,
    /// <summary>
    /// NSH05 to NSH08 have no summaries. The NSH and NS prefixes are kept as the codes appear.
    /// </summary>
    NSH05 = 54,
    NSH06 = 55,
    NSH07 = 56,
    NSH08 = 57,
    NS01EndOfLife = 58,
    NS02WarehouseToWarehouseTransfer = 59,
    NS03Lost = 60,
    NS04EngineerManagement = 61,
    NS05AdministrativeNSEvents = 62,
    NS06RemovalsFromWarehouseInventory = 63,
    NS07POTransactions = 64,
    /// <summary>
    /// StockOn and StockOff (27) are separate codes that are not next to each other.
    /// </summary>
    StockOn = 65,
    PartNumberChanged = 66,
    GoldfishToteCreated = 67,
    GoldfishItemAllocatedToGoldfishTote = 68,
    GoldfishItemScannedToGoldfishTote = 69,
    GoldfishItemRemovedFromGoldfishTote = 70,
    GoldfishToteSealed = 71,
    CceRmaUpdate = 72,
    BerWriteOff = 73,
    StockItemConsolidatedToPallet = 74,
    Unbonded = 75,
    StockAddedInError = 76,
    TimedDeliveryLabelCreated = 77,
    ReturnItemInPutawayStaging = 78,
    ReturnItemInQuarantineStaging = 79,
    VanventoryBookToJob = 80,
    VanventoryBookToEvdafen = 81,
    VanventoryJobCompleted = 82,
    GoodsOutForKitting = 83,
    Weighed = 84,
    Volumised = 85,
    GoodsInLooseItemToLocation = 86,
    StockItemConsolidatedToLocation = 87,
    KittingInProgress = 88,
    /// <summary>
    /// UsedForKitting, FaultFoundDuringKitting and NotRequiredForKitting have the same names as
    /// FieldCompanyProductItemComponentStatus members, but different values. Do not cast between
    /// the two enums.
    /// </summary>
    UsedForKitting = 89,
    FaultFoundDuringKitting = 90,
    NotRequiredForKitting = 91,
    KittingComplete = 92,
    StockRecordSuperseded = 93,
    SerialNumberChanged = 94,
    SkuChangeOff = 95,
    SkuChangeOn = 96,
    SupersedesPreviousStockRecord = 97,
    /// <summary>
    /// 98 is skipped, and so are 100 to 102, so those numbers are not valid event types.
    /// </summary>
    FailedPickSystemErrorRemainsInStock = 99,
    ItemPreadvisedForStockTakeon = 103,
    VanventoryPicked = 104,
    StockCheckOffItemPickedInError = 105,
    StockCheckOffItemBookedInInError = 106,
    StockCheckOffCustomerRequested = 107,
    StockCheckOffReplenishedInError = 108,
    ItemPreAdvisedForReturnsRerouting = 109,
    StockTransferredOut = 110,
    StockTransferredIn = 111,
    ReversalOfGoodsReceiptToStock = 112,
    ReversalOfStockDisposal = 113,
    GoodsInQualityCheckSerialScan = 114,
    GoodsInThirdPartyVirtualStock = 115,
    GoodsOutThirdPartyVirtualStock = 116,
    /// <summary>
    /// New event types go after 117, and the skipped numbers stay unused.
    /// </summary>
    ItemScrapped = 117
  }
}
