/*
 * Numbers three reservation kinds; Temporary is 0 and so the default.
 */
namespace EvdaFen.Enums
{
	public enum ReservationType
	{
		Temporary = 0,
		Permanent = 1,
		TemporaryWithGeneratedCollectionCode = 2
	}
}
