/*
 * Numbers two pick service levels; StandardNextWorkingDay is 0 and so the default.
 */
namespace EvdaFen.Enums
{
	public enum PickSla
	{
        StandardNextWorkingDay = 0,
		NextDay = 1
	}
}
