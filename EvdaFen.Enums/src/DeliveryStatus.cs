/*
 * Delivery statuses numbered 1 to 12 with no zero member, so an unset field holds an unnamed
 * value.
 */
namespace EvdaFen.Enums
{
	public enum DeliveryStatus
	    {
	        Delivered = 1,
	        Retrieved = 2,
	        /// <summary>
	        /// Values 3 to 9 are the reservation states and 10 to 12 the preadvice states.
	        /// </summary>
	        ReservationAwaitingConfirmation = 3,
	        ReservationConfirmed = 4,
	        ReservationCancelled = 5,
	        ReservationAwaitingCancellation = 6,
	        ReservationFailed = 7,
	        ReservationCancellationFailed = 8,
	        ReservationExpired = 9,
	        DeliveredAwaitingPreadvice = 10,
	        PreadviceReceivedAwaitingDelivery = 11,
	        PreadviceDeliveryCancelled = 12
	    }
}
