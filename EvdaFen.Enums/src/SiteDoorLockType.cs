/*
 * Numbers four lock types from 1 to 4; the zero default is undefined.
 */
namespace EvdaFen.Enums
{
	public enum SiteDoorLockType
	{
		Mechanical = 1,
		ElectronicIBox = 2,
		ElectronicAppLocker = 3,
        ElectronicZappLock = 4
	}
}
