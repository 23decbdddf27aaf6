/*
 * Reply to an extender command; MLockSetConfigurationResult reads ResponseType and the first Data
 * byte.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockExtenderCommandResponse : LockOperationResult
    {
        public byte ResponseType;

        public byte[] Data;

        public MLockExtenderCommandResponse(LockOperationRequest request) : base(request) { }
    }
}
