/*
 * Locker states 0 to 7, plus Unknown at -1. NotDynamic, being 0, is the default value.
 */
namespace EvdaFen.Enums
{
  public enum DynamicLockerState : int
  {
    NotDynamic = 0,
    AvailableForDynamic = 1,
    ContainsReturn = 2,
    ContainsDelivery = 3,
    RandomCodeIssued = 4,
    Collected = 5,
    NotOperational = 6,
    MasterLockerReopenEligible = 7,
    Unknown = -1
  }
}
