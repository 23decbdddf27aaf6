/*
 * Result of a reader setup batch, carrying only the base composite result.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class QReaderSetupResult : CustomOperationResult
    {
        public QReaderSetupResult(LockOperationRequest request) : base(request)
        {
        }
    }
}
