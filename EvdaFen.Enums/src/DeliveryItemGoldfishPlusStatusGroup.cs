/*
 * Two status groups numbered from 1, so the default 0 has no name.
 */
namespace EvdaFen.Enums
{
	public enum DeliveryItemGoldfishPlusStatusGroup
	{
	    Unprocessed = 1,
	    Processed = 2
	}
}
