/*
 * Task item progress, with the same three names and numbers as the task-level status.
 */
namespace EvdaFen.Enums
{
  public enum FieldCompanyProductKittingTaskItemStatus
  {
    Pending = 1,
    PartComplete = 2,
    Complete = 3
  }
}
