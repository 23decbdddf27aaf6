/*
 * Numbers four pick wave methods from 0 to 3; Item is the zero default.
 */
namespace EvdaFen.Enums
{
	public enum PickWaveMethod
	{
		Item = 0,
		Engineer = 1,
		Order = 2,
		SingleItemOrMultipleTote = 3
	}
}
