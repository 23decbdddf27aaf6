/*
 * Numbers four site types; Unknown is 0 and so the default.
 */
namespace EvdaFen.Enums
{
	public enum SiteType
	{
		Unknown = 0,
		ExchangeSite = 1,
		CustomerCollectionSite = 2,
		GoldfishRerouteCentre = 3
	}
}
