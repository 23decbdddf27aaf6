/*
 * Unknown is 0 and so the default connection status.
 */
namespace EvdaFen.Enums
{
	public enum SiteConnectionStatus
	{
		Unknown =0,
		InService =1,
		OutOfService =2
	}
}
