/*
 * Service levels, where an unset field is 0 and so reads as DefaultNextDayToEngineer.
 */
namespace EvdaFen.Enums
{
	public enum DeliveryServiceLevel
	    {
	        DefaultNextDayToEngineer = 0,
	        TimedDeliveryPre10am = 1,
	    }
}
