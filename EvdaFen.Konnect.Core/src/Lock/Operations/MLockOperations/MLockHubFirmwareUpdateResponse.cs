/*
 * Result of a hub firmware update, with nothing beyond the base LockOperationResult.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockHubFirmwareUpdateResponse : LockOperationResult
    {
        public MLockHubFirmwareUpdateResponse(LockOperationRequest request) : base(request)
        {
        }
    }
}
