/*
 * Gives the consumer services: delivery, box to box, or return.
 */
namespace EvdaFen.Enums
{
	public enum ConsumerService : int
	{
	    Delivery = 1,
        Box2Box = 2,
        Return = 3
	}
}
