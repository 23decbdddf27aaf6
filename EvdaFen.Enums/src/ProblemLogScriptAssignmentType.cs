/*
 * Numbers two assignment choices, 1 and 2; the zero default matches neither.
 */
namespace EvdaFen.Enums
{
	public enum ProblemLogScriptAssignmentType
	{
		AssignToCapturingUser = 1,
		AssignToDefaultUser = 2
	}
}
