/*
 * Spaces six zone levels by ten after Postcode; an ascending sort runs Postcode to Country.
 */
namespace EvdaFen.Enums
{
	public enum PostcodeZonePriority
	{
		Postcode = 1,
		Outcode = 10,
		Village = 20,
		Town = 30,
		County = 40,
		Country = 50
	}
}
