/*
 * Names external sources of delivery item events; values run 1, 2, 3 by implicit increment.
 */
namespace EvdaFen.Enums
{
	public enum DeliveryItemEventTypeExternalSource
	{
		Ixrelin = 1,
		Scanner,
		Locker
	}
}
