/*
 * Message type codes in three ranges: 0 to 16, then 101 and 102, then 200 to 205 for setting or
 * removing door reservations, companies and users.
 */
namespace EvdaFen.Enums
{

    /// <summary>
    /// Summary description for LSMMessageType.
    /// </summary>
    public enum LsmMessageType
    {
        /// <summary>
        /// Unknown is 0, so a default or unset value reads as Unknown.
        /// </summary>
        Unknown = 0,
        Interrogation = 1,
        Delivery = 2,
        PrivateKey = 3,
        Collection = 4,
        Event = 5,
        Acknowledge = 6,
        ParcelIdentity = 7,
        DeliveryKey = 8,
        BlackList = 9,
        Initial = 10,
        Return = 11,
        PairedBarcode = 12,
        Ignored = 13,
        RequisitionRequest = 14,
        RequisitionDelivery = 15,
        ExtendExpirationDateRequest = 16,

        DeliveryKinek = 101,
        RetrievalKinek = 102,
        AddDoorReservation = 200,
        SetCompany = 201,
        RemoveCompany = 202,
        RemoveDoorReservation = 203,
        SetUser = 204,
        RemoveUser = 205,
    }
}
