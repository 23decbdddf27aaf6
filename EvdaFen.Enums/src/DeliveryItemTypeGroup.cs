/*
 * Splits item types into deliveries and returns, numbered from 1, leaving 0 unnamed.
 */
namespace EvdaFen.Enums
{
	public enum DeliveryItemTypeGroup
	{
	    Deliveries = 1,
	    Returns = 2
	}
}
