/*
 * Filters cases by callback state; 0 applies no filter, and Outstanding and Completed each split
 * further by lateness.
 */
namespace EvdaFen.Enums
{
    public enum CaseLoggingCallbackFilter
    {
        NoFilter = 0,
        NotRequired = 1,
        Outstanding = 2,
        OutstandingOverdue = 3,
        OutstandingNotOverdue = 4,
        Completed = 5,
        CompletedLate = 6,
        CompletedOnTime = 7
    }
}
