namespace EvdaFen.Enums
{
  /// <summary>
  /// Unknown is 0, so a product whose status was never set reads as Unknown. Deleted is a status
  /// value, not the removal of the row.
  /// </summary>
  public enum FieldCompanyProductStatus
  {
    /// <summary>
    /// Status not specified
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Available for ordering
    /// </summary>
    Available = 1,
    /// <summary>
    /// Out Of Stock for ordering
    /// </summary>
    OutOfStock = 2,
    /// <summary>
    /// Product suspended
    /// </summary>
    Suspended = 3,
    /// <summary>
    /// Product not available for receipt inwards
    /// </summary>
    NotAvailableForReceiptInwards = 4,
    /// <summary>
    /// Deleted
    /// </summary>
    Deleted = 5
  }
}
