/*
 * Submitted is 0, Processed 1 and Error 2, so an unset value reads as Submitted.
 */
namespace EvdaFen.Enums
{
	public enum ReturnsConditioningProcessState
	{
		Submitted = 0,
		Processed = 1,
		Error = 2,
	}
}
