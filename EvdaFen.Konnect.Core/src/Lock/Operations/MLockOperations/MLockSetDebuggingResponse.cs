/*
 * Result of a set-debugging request, with nothing beyond the base.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockSetDebuggingResponse : LockOperationResult
    {
        public MLockSetDebuggingResponse(LockOperationRequest request) : base(request) { }
    }
}
