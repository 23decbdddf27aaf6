/*
 * Numbers two scheduling strategies, 1 and 2; the zero default matches neither.
 */
namespace EvdaFen.Enums
{
	public enum TaskSchedulingStrategy
	{
		RunImmediate = 1,
		RunAfterSpecificDateTime = 2
	}
}
