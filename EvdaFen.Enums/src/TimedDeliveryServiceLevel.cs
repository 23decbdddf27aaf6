/*
 * Numbers two service levels; IBoxJobNumberDelivery is 0 and so the default.
 */
namespace EvdaFen.Enums
{
	public enum TimedDeliveryServiceLevel
	{
		IBoxJobNumberDelivery = 0,
		Pre10NextDayToSite = 1
	}
}
