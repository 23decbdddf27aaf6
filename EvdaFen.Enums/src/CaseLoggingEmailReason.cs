/*
 * Gives the reason a case logging email is sent; 0 means none.
 */
namespace EvdaFen.Enums
{
    public enum CaseLoggingEmailReason
    {
        None = 0,
        CaseAssigned = 1,
        CaseReassigned = 2,
        CaseClosed = 3,
        CaseReopened = 4
    }
}
