/*
 * System is 1 and User is 2; the zero default matches neither.
 */
namespace EvdaFen.Enums
{
	public enum SiteConnectionStatusChangeType
	{
		System=1,
		User=2
	}
}
