/*
 * Task kinds for delivery items, numbered from 1; 0 has no name.
 */
namespace EvdaFen.Enums
{
	public enum DeliveryItemTaskType
	{
	    ExpiryExtension = 1,
	    LateDeliveryProcessing = 2,
	    BulkMessaging = 3
	}
}
