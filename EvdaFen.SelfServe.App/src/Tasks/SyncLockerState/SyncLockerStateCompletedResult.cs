/*
 * Message carrying a single Success flag on top of BaseMessage.
 */
using EvdaFen.SelfServe.App.Common.Messages;

namespace EvdaFen.SelfServe.App.Tasks.SyncLockerState
{
    public class SyncLockerStateCompletedResult : BaseMessage
    {
        public bool Success { get; set; }

        public SyncLockerStateCompletedResult() : base()
        {
        }
    }
}
