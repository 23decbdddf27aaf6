/*
 * Names two fixed numbers; no member is 0, so the default matches neither.
 */
namespace EvdaFen.Enums
{
	public enum SystemUsers
	{
		Pre10PreAdvice = 3493,
		CreateVanventoryJobCompletedEvents = 5751
	}
}
