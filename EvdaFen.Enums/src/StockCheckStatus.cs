/*
 * Numbers seven stock check statuses from 1 to 7; the zero default matches none.
 */
namespace EvdaFen.Enums
{
    public enum StockCheckStatus
    {
        Created = 1,
        Cancelled = 2,
        InProgress = 3,
        Successful = 4,
        Failed = 5,
        CompletedAwaitingProcessing = 6,
        Reconciled = 7
    }
}
