/*
 * Numbers the two packaging states; Packed is 0, so default(PackageType) is Packed.
 */
namespace EvdaFen.Enums
{
	public enum PackageType
	{
		Packed = 0,
		Unpacked = 1
	}
}
