/*
 * ByPass is 0, so an unset validation method reads as ByPass.
 */
namespace EvdaFen.Enums
{
	public enum SerialNumberValidationMethod
	{
		ByPass = 0,
		SimpleRegex = 1,
		NdsIrd = 2,
		NetgearRouter = 3,
		SeldavanReferenceNumber = 4,
	}
}
