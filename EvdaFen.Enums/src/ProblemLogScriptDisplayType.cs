/*
 * Numbers two display choices, 1 and 2; the zero default matches neither.
 */
namespace EvdaFen.Enums
{
	public enum ProblemLogScriptDisplayType
	{
		Always = 1,
		OnMatchingKeywords = 2
	}
}
