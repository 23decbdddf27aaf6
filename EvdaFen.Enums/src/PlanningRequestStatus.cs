/*
 * Numbers four request statuses from 1 to 4; the zero default matches none.
 */
namespace EvdaFen.Enums
{
	public enum PlanningRequestStatus
	{
		Editing = 1,
		SubmitToPlanning = 2,
		Suspended = 3,
		Complete = 4
	}
}
