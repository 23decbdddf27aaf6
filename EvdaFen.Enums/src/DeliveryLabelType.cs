/*
 * Label types numbered 1 to 12 with no zero member, so default(DeliveryLabelType) is an unnamed
 * value.
 */
namespace EvdaFen.Enums
{
	public enum DeliveryLabelType
	{
	    Standard = 1,
	    Consumer = 2,
	    Site = 3,
	    Timed = 4,
	    TrunkImmediate = 5,
	    TechServices = 6,
	    AnyEngineerAnyIbox = 7,
	    DradeVio = 8,
	    Tms = 9,
	    Lordevio = 10,
	    LordevioTimed = 11,
	    Switch = 12
	}
}
