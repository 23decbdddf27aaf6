/*
 * Numbers five site property kinds from 1 to 5; the zero default matches none.
 */
namespace EvdaFen.Enums
{
	public enum SitePropertyType
	{
		Uri = 1,		
		PathForHTMLEmailEmbeddedImage = 2,
		PathForHTMLEmailImage = 3,
		StockonnectIdentifier = 4,
        SwitchNearestWarehouse = 5
	}
}
