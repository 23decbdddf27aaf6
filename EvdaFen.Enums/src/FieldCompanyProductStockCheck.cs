namespace EvdaFen.Enums
{
  /// <summary>
  /// An enumeration for the possible status's of a stock check. Used in FieldCompanyProductStockCheck.
  /// </summary>
  public enum FieldCompanyProductStockCheck
  {
    /// <summary>
    /// Stock Check has been created.
    /// </summary>
    Created = 1,

    /// <summary>
    /// Stock Check has been cancelled.
    /// </summary>
    Cancelled = 2,

    /// <summary>
    /// Stock Check is in progress.
    /// </summary>
    InProgress = 3,

    /// <summary>
    /// Stock Check has been completed successfully. The counts matched the stock in the warehouse.
    /// </summary>
    CompletedSuccessfully = 4,

    /// <summary>
    /// Stock Check has completed with discrepancies, meaning that the counts did not match the stock in the warehouse.
    /// </summary>
    CompletedWithDiscrepancies = 5,

    /// <summary>
    /// Stock Check awaiting administrators to finish.
    /// </summary>
    CompletedPendingFinalProcessing = 6,

    /// <summary>
    /// Stock Check has completed with discrepancies, but have been dealt with.
    /// </summary>
    Reconciled = 7
  }
}
