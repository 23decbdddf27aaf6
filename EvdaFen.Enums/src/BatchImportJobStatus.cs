/*
 * Tracks a batch import job from submission to a completed outcome.
 */
namespace EvdaFen.Enums
{
    public enum BatchImportJobStatus
    {
        Unknown = 0,
        Submitted = 1,
        FailedValidation = 2,
        InProgress = 3,
        Completed = 4,
        CompletedWithErrors = 5
    }
}
