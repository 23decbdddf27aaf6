/*
 * Names carriers by number; the only member holds the value 76.
 */
namespace EvdaFen.Enums
{
	public enum Carriers : int
	{
	    EvdaFen = 76
	}
}
