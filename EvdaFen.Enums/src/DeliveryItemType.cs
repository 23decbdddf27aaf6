/*
 * Numbered delivery item types with explicit values, so each number keeps its meaning wherever it
 * is stored or compared.
 */
namespace EvdaFen.Enums
{
	public enum DeliveryItemType
	    {
	        /// <summary>
	        /// Unknown is 0, which is what an uninitialised field of this enum holds.
	        /// </summary>
	        Unknown = 0,
	        Delivery = 1,
	        Return = 2,
	        TrackedReturn = 3,
	        Reservation = 4,
	        UnallocatedJobDelivery = 5,
	        TeamDelivery = 6,
	        DeliveryToStrategicEngineer = 7,
	        TimedDelivery = 8,
	        SeldavanWmsSameDay = 9,
	        SeldavanWmsNextDayToSite = 10,
	        InBoot = 11,
	        ConsumerDelivery = 12,
	        ConsumerReturn = 13,
	        OversizeFreight = 14,
	        ConsumerBox2Box = 15,
	        TrunkImmediateDelivery = 16,
	        ReturnContainer = 17
	    }
}
