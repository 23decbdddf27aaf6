/*
 * Postcode is 0 and so the default search mode.
 */
namespace EvdaFen.Enums
{
	public enum SiteSearch
	{
		Postcode = 0,
		Location = 1
	}
}
