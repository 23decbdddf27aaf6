/*
 * Tracking view types, where Unknown takes 0, the value of an unset field.
 */
namespace EvdaFen.Enums
{
	public enum DeliveryItemTrackingViewType
	{
	    Unknown = 0,
	    FieldPerson = 1,
	    ThirdParty = 2,
	    Site = 3
	}
}
