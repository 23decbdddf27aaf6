/*
 * None is 0, so an unset value reads as no subsequent process.
 */
namespace EvdaFen.Enums
{
	public enum ProblemLogScriptSubsequentProcess
	{
		None = 0,
		DisplayCodes = 1
	}
}
