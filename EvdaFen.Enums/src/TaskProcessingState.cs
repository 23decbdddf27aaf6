/*
 * Numbers task states from 0 to 6; NotSubmitted is 0 and so the default.
 */
namespace EvdaFen.Enums
{
	public enum TaskProcessingState
	{
		NotSubmitted = 0,
		Submitted = 1,
		Processing = 2,
		Completed = 3,
		CompletedWithErrors = 4,
		Forwarded = 5,
		Invalid = 6
	}
}
