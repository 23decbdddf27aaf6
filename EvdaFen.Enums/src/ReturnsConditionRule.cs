/*
 * Numbers five rules from 1 to 5; Unknown is 5, and the zero default matches none.
 */
namespace EvdaFen.Enums
{
	public enum ReturnsConditionRule
	{
		User = 1,
		Ignore = 2,
		Good = 3,
		Bad = 4,
		Unknown = 5,
	}
}
