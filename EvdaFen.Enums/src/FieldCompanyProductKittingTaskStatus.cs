/*
 * Kitting task progress from Pending through PartComplete to Complete, numbered 1 to 3.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyProductKittingTaskStatus
  {
    Pending = 1,
    PartComplete = 2,
    Complete = 3
  }
}
