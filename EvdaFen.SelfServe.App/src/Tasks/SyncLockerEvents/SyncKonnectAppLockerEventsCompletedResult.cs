/*
 * Result message that carries a boolean outcome for the locker events sync task.
 */
using EvdaFen.SelfServe.App.Common.Messages;

namespace EvdaFen.SelfServe.App.Tasks.SyncLockerEvents
{
    public class SyncKonnectAppLockerEventsCompletedResult : BaseMessage
    {
        public bool Result { get; set; }

        public SyncKonnectAppLockerEventsCompletedResult()
        {
        }
    }
}
