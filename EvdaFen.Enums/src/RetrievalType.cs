/*
 * Numbers retrieval reasons from 0 to 21 with no gaps. Unknown is 0, so an unset value reads as
 * Unknown.
 */
namespace EvdaFen.Enums
{
	public enum RetrievalType
	{
		Unknown = 0,
		Standard = 1,
		PairedBarcode = 2,
		Requisition = 3,
		Expiry = 4,
		Administrator = 5,
		RequisitionSharedLocker = 6,
		CarrierReturn = 7,
		NonIbox = 8,

		/// <summary>
		/// Values 9 to 11 form the System-prefixed run; the members from 12 on carry no such
		/// prefix.
		/// </summary>
		SystemCollectionEventForThisDoor = 9,
		SystemNotificationManager = 10,
		SystemOldDeliveries = 11,
        OnePerDeliveryItem = 12,
        DeliveryItemScanned = 13,
        DeliveryItemNonScanned = 14,
        CustomerWithoutCollectionCode = 15,
        ItemsRejected = 16,
        TemperatureFailure = 17,
        ParcelOpenOrDamaged = 18,
        DoorEmpty = 19,
        RemovedAsPartOfSecurityProcess = 20,
        DoorReleasedByLocker = 21
    }
}
