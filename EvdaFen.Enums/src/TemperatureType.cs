/*
 * Unknown is 1, not 0, so a default value is not Unknown and matches no member.
 */
namespace EvdaFen.Enums
{
	public enum TemperatureType
	{
		Unknown = 1,
		Ambient = 2,
		Chilled = 3,
		Frozen = 4
	}
}
