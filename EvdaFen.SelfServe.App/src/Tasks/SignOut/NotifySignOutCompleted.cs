using EvdaFen.SelfServe.App.Common.Messages;

namespace EvdaFen.SelfServe.App.Tasks.SignOut
{
    /// <summary>
    /// Sent under its class name once the sign out task has cleared the user's session.
    /// </summary>
    public class NotifySignOutCompleted : BaseMessage
    {
    }
}
