/*
 * Message sent after activity sync; Success means all three uploads succeeded.
 */
using EvdaFen.SelfServe.App.Common.Messages;

namespace EvdaFen.SelfServe.App.Tasks.SyncSeldavanAppLockerActivity
{
    public class SyncSeldavanAppLockerActivityCompletedResult : BaseMessage
    {
        public bool Success { get; set; }

        public SyncSeldavanAppLockerActivityCompletedResult() : base()
        {
        }
    }
}
