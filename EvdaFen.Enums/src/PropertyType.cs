/*
 * Numbers four property kinds from 1 to 4; the zero default matches none.
 */
namespace EvdaFen.Enums
{
	public enum PropertyType
	{
		PDAOrderPortalMaximumProductSelectionCount = 1,
		PDAOrderPortalMaximumCategorySelectionCount = 2,
		OrderLimit = 3,
		OrderLimitPeriod = 4
	}
}
