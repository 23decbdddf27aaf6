/*
 * Outcome of a node ping; the setters are internal, and Locker and Primary stay null unless set.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public class MLockPingNodeResult : LockOperationResult
    {
        public bool Found { get; internal set; }
        public bool Assigned { get; internal set; }
        public string SerialNumber { get; internal set; }
        public int? Locker { get; internal set; }
        public bool? Primary { get; internal set; }

        public MLockPingNodeResult(LockOperationRequest request) : base(request)
        {
        }
    }
}
