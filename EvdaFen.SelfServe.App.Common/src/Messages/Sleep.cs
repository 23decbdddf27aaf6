namespace EvdaFen.SelfServe.App.Common.Messages
{
    /// <summary>
    /// The app is going to sleep, sent under "Sleep"; a door opening in progress is cancelled.
    /// </summary>
    public class Sleep : BaseMessage
    {
    }
}
