namespace EvdaFen.Enums
{
/// <summary>
/// Represents the dynamic locker delivery and retrieval methods that can be employed within Evdafen dark store/locker bank installations.
/// </summary>
  public enum DynamicLockerAccessStrategyType
  {
    /// <summary>
    /// I Box (the physical user interface)
    /// </summary>
    IBox = 1,

    /// <summary>
    /// Mobile APP
    /// </summary>
    AppLocker = 2,

    /// <summary>
    /// Both I Box and APP
    /// </summary>
    Both = 3
  }
}
