/*
 * Preadvice kinds numbered 1 to 5; an unset value is 0, which has no name.
 */
namespace EvdaFen.Enums
{
	public enum DeliveryPreadviceType
	{
	    FieldPerson = 1,
	    Engineer = 2,
	    JobNumber = 3,
	    Consumer = 4,
	    Customer = 5
	}
}
