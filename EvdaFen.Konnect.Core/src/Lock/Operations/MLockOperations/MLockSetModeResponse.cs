/*
 * Result of a set-mode request, carrying only the base result.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockSetModeResponse : LockOperationResult
    {
        public MLockSetModeResponse(LockOperationRequest request) : base(request) { }
    }
}
