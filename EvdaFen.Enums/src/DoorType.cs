namespace EvdaFen.Enums
{
  /// <summary>
  /// No zero member, so an unset DoorType does not match IBox or Lockbox.
  /// </summary>
  public enum DoorType : int
  {
    /// <summary>
    /// The I box.
    /// </summary>
    IBox = 1,

    /// <summary>
    /// The Lock box.
    /// </summary>
    Lockbox = 2
  }
}
