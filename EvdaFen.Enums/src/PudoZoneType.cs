/*
 * Numbers four zone types, with None at 0 as the default.
 */
namespace EvdaFen.Enums 
{
	public enum PudoZoneType
	{
		None = 0,
		Collections = 1,
		Returns = 2,
		Quarantine = 3
	}
}
