/*
 * Reply to a reader command, holding a response type byte and a payload.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class QReaderCommandResponse : LockOperationResult
    {
        public byte ResponseType;

        public byte[] Data;

        public QReaderCommandResponse(LockOperationRequest request) : base(request) { }
    }
}
