/*
 * Tells collection door openings from return ones, as used by IDoorHistoryStore.
 */
namespace EvdaFen.SelfServe.App.Common.Enums
{
	public enum DoorOpenMode
	{
		Collection,
		Return
	}
}
