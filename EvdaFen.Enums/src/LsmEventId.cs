/*
 * Event identifiers marked obsolete in favour of LSMEventType, so every use of this type is
 * flagged. The numbers share a range with LSMEventType, but many names and meanings differ.
 */
namespace EvdaFen.Enums
{
    /// <summary>
    /// A cast between this type and LSMEventType keeps the number, not the meaning. For example,
    /// 185 becomes DriverLogon, 504 becomes DoorBackInServiceByOperator, and 900 becomes
    /// ExpiryCollection.
    /// </summary>
    [System.Obsolete("use LSMEventType")]
    public enum LsmEventId
    {
        /// <summary>
        /// Event ID 185
        /// </summary>
        OperatorLogon = 185,

        /// <summary>
        /// Event ID 188
        /// </summary>
        PINConfirmed = 188,

        DataSourceOutOfService = 400,
        DataSourceBackInService = 401,
        /// <summary>
        /// Values 188, 423 to 434, 438, 463 to 466, 615, 616, 624, 625, 907 and 908 have no
        /// LSMEventType member, so casting them gives an unnamed value.
        /// </summary>
        AddReservationRequestAccepted = 423,
        ReservationRequestRejectedUnknownSite = 424,
        ReservationRequestRejectedUnknownLocker = 425,
        ReservationRequestRejectedUnknownUser = 426,
        ReservationRequestRejectedUnknownDoorSize = 427,
        ReservationRequestRejectedUnknownDoorName = 428,
        ReservationRequestRejectedUnknownReservationType = 429,
        RemoveReservationRequestAccepted = 430,
        ReservationRemovalRejectedUnknownSite = 431,
        ReservationRemovalRejectedUnknownLocker = 432,
        ReservationRemovalRejectedUnknownDoorname = 433,
        ReservationRemovalRejectedUnknownFlag = 434,

        UnknownDoorReservation = 438,

        ReservationFailed = 463,
        ReservationFailedUnknownUser = 464,
        ReservationFailedNoDoorAvailable = 465,
        RemoveReservationFailed = 466,
        DoorInService = 504,
        EnableLockerUse = 516,
        AddReservationSuccessful = 615,
        RemoveReservationSuccessful = 616,
        ReservationRetrieval = 624,
        ReservedDoorEnabled = 625,
        ExpiredDeliveryRemoval = 900,
        ReturnRemoval = 902,
        CarrierReturnRemoval = 906,

        ReturnCollectionFromPermResDoor = 907,
        ExpiryCollectionFromPermResDoor = 908,

        /// <summary>
        /// In LSMEventType, 912 is Announced3rdPartyEngineerCollection, while 913 and 914 match
        /// ItemScannedOut and ItemNotScannedOut.
        /// </summary>
        OnePerDeliveryItemRetrieval = 912,
        DeliveryItemRetrievalScanned = 913,
        DeliveryItemRetrievalNonScanned = 914,
    }
}
