/*
 * Numbers five door statuses from 1 to 5; the zero default matches none.
 */
namespace EvdaFen.Enums
{
	public enum SiteDoorStatus
	{
		AvailableForTransaction = 1,
		RentedToCarrier = 2,
		RentedToFieldCompany = 3,
		Reserved = 4,
		Unavailable = 5
	}
}
