/*
 * Numbered status values for a delivery item, each set explicitly so a number keeps its meaning
 * wherever it is stored or compared.
 */
namespace EvdaFen.Enums
{
	public enum DeliveryItemGoldfishPlusStatus
	    {
	        /// <summary>
	        /// Zero is also what an unset field of this enum holds, so it reads as Invalid.
	        /// </summary>
	        Invalid = 0,
	        Pending = 1,
	        ForwardedToEngineer = 2,
	        ReturnedToSender = 3,
	        Held = 4,
	        Cancelled = 5,
	        Updated = 6,
	        ReturnToSender = 7,
	        Job = 8,
	        Box = 9,
	        ForwardedJob = 10,
	        ForwardedBox = 11,
	        TimedDelivery = 12,
	        ForwardedTimedDelivery = 13,
	    }
}
