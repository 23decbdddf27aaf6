/*
 * Names positions One to Three with matching values; 0 is undefined.
 */
namespace EvdaFen.Enums
{
	public enum SerialNumberIndex
	{
		One = 1,
		Two = 2,
		Three = 3
	}
}
