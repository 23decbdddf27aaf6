/*
 * Message sent after a locker state update; Success reflects a cache match.
 */
using EvdaFen.SelfServe.App.Common.Messages;

namespace EvdaFen.SelfServe.App.Tasks.UpdateLockerState
{
    public class UpdateLockerStateCompletedResult : BaseMessage
    {
        public bool Success { get; set; }

        public UpdateLockerStateCompletedResult() : base()
        {
        }
    }
}
