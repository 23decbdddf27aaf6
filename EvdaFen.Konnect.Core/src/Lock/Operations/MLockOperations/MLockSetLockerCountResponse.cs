/*
 * Result of a set-locker-count request, which can only be built from that request type.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockSetLockerCountResponse : LockOperationResult
    {
        public MLockSetLockerCountResponse(MLockSetLockerCountRequest request) : base(request)
        { }
    }
}
