/*
 * Result type for node assignment; adds nothing to the base.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations {
    public class MLockAssignNodeResult : LockOperationResult {
        public MLockAssignNodeResult(LockOperationRequest request) : base(request) {
        }
    }
}
