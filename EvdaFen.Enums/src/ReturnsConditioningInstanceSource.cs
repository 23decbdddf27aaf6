/*
 * SelfServeApp is 0, so it is the default source.
 */
namespace EvdaFen.Enums
{
	public enum ReturnsConditioningInstanceSource
	{
		SelfServeApp = 0,
		SelfServeWeb = 1,
		Other = 2,
	}
}
