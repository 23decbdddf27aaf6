/*
 * Carrier is 1 and Host is 2; the zero default matches neither.
 */
namespace EvdaFen.Enums
{
	public enum SiteEntityType
	{
		Carrier = 1,
		Host = 2
	}
}
