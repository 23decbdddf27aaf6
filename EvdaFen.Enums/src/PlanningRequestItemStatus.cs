/*
 * Numbers three item statuses from 1 to 3; the zero default matches none.
 */
namespace EvdaFen.Enums
{
	public enum PlanningRequestItemStatus
	{
		Pending = 1,
		Complete = 2,
		Suspended = 3
	}
}
