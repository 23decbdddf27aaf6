/*
 * Result of an unassign-node request, carrying only the base result.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockUnAssignNodeResult : LockOperationResult
    {
        public MLockUnAssignNodeResult(LockOperationRequest request) : base(request)
        {
        }
    }
}
