/*
 * Names the groups that delivery item event types can be sorted into, as integer-backed enum
 * values.
 */
namespace EvdaFen.Enums
{
    /// <summary>
    /// Used to group delivery item event types.
    /// </summary>
    public enum DeliveryItemEventTypeGroup
    {
        /// <summary>
        /// Starting at 1 leaves 0, the default of an unset enum field, without a named group.
        /// </summary>
        ProofOfCollection = 1,
        ProofOfDelivery,
        LabelCreated,
        InTransit,
        DeliveredForForwarding,
        CollectedByCourier,
        DeliveredToSite,
        FailedDelivery,
        ReturnedToSender,
        /// <summary>
        /// Implicit numbering gives ProofOfDelivery 2 through ItemCancelled 10.
        /// </summary>
        ItemCancelled,
        /// <summary>
        /// Explicit values resume at 12, so 11 maps to no named member.
        /// </summary>
        GetExchangeCollections = 12,
        ItemScrapped = 13,
        ItemAtRepairer = 14,
        GoldfishPlusReportExclusions = 15,
        ClientKitLabelCreationEvents = 16,
        LabelCancellationEventDeletionExclusions = 17,
        CollectionFromOrDeliveryIntoAClientSite = 18,
        JalviRoRMAreportEvents = 19,
        ItemWithEngineer = 20,
        EventsThatDoNotUpdateTheDeliveryItemRecord = 21,
        ValidItemStatusForVanventoryGoodsIn = 22,
        NonTDFailedDelivery = 23,
        BillingEvents = 24,
        CollectedByEvdaFen = 25,
        ReturnsDDSETL = 26,
        PickupDDSETL = 27,
        CollectionDDSETL = 28,
        ExpiryDDSETL = 29,
        SLAInNetwork = 30,
        SLAReturn = 31,
        TDInTransitForMessage = 32
    }
}
