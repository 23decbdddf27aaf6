/*
 * Door states 1 to 5 over int; none is 0.
 */
namespace EvdaFen.Enums
{
  public enum DoorStatus : int
  {
    AvailableForTransaction = 1,
    RentedToCarrier = 2,
    RentedToFieldCompany = 3,
    Reserved = 4,
    Unavailable = 5
  }
}
