/*
 * Names the three kinds of admin procedure, numbered from one.
 */
namespace EvdaFen.Enums
{
	public enum AdminProcedureType : int
	{
		Lsm = 1,
		CollectionCode = 2,
		ElectronicLockBoxAccessCode = 3
	}
}
