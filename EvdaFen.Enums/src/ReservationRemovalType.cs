/*
 * Numbers two removal scopes; RemoveSpecificTrackingNumberReservations is 0, the default.
 */
namespace EvdaFen.Enums
{
	public enum ReservationRemovalType
	{
		RemoveSpecificTrackingNumberReservations = 0,
		RemoveAllReservations = 1
	}
}
