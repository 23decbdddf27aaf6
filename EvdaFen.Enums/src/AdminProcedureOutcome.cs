/*
 * Names the four results of an admin procedure on a door.
 */
namespace EvdaFen.Enums
{
	public enum AdminProcedureOutcome : int
	{
		DoorOpenedItemsRemoved = 1,
		DoorOpenedNoItemsPresent = 2,
		DoorFailedToOpen = 3,
		DoorOpenedToReturnItem = 4
	}
}
