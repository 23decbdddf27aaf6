/*
 * Message type derived from BaseMessage that adds no members.
 */
using EvdaFen.SelfServe.App.Common.Messages;

namespace EvdaFen.SelfServe.App.Tasks
{
    public class CancelledMessage : BaseMessage
    {
        public CancelledMessage() : base()
        {
        }
    }
}
