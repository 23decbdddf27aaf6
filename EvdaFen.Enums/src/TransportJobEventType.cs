/*
 * Lists the kinds of event a transport job can record, numbered 1 to 27 without gaps, so a default
 * zero names no member.
 */
namespace EvdaFen.Enums
{
    public enum TransportJobEventType
    {
        /// <summary>
        /// Only Quoted shares its number with TransportJobStatus; Cancelled is 14 here but 4 there,
        /// so the two cannot be converted by casting.
        /// </summary>
        Quoted = 1,
        Opened = 2,
        CourierAssigned = 3,
        EtaChanged = 4,
        Poc = 5,
        Pod = 6,
        CollectionAddressChanged = 7,
        DeliveryAddressChanged = 8,
        DeliveryNotePrinted = 9,
        LabelPrinted = 10,
        AdditionalCostAdded = 11,
        AdditionalCostAmended = 12,
        Invoiced = 13,
        Cancelled = 14,
        ThirdParty = 15,
        Note = 16,
        Picked = 17,
        CarrierConsignmentCodeRegistered = 18,
        IntermediaryConsignmentCodeRegistered = 19,
        TransportJobFslChanged = 20,
        ReferenceChanged = 21,
        VmiLabelCreated = 22,
        ConsignmentWeighed = 23,
        CustomerCostRecalculated = 24,
        CarrierChargeRecalculated = 25,
        ConsignmentQuantityChanged = 26,
        ConsignmentUnitChanged = 27
    }
}
