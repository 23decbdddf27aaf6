/*
 * Result of an open-service-door request, carrying only the base result.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockOpenServiceDoorResponse : LockOperationResult
    {
        public MLockOpenServiceDoorResponse(LockOperationRequest request) : base(request)
        {
        }
    }
}
