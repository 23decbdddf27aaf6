/*
 * Processing state of an item. Pending, being 0, is the default value.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyProductItemProcessedStatus
  {
    Pending = 0,
    Processed = 1,
    PendingGoldfishProcessing = 2
  }
}
