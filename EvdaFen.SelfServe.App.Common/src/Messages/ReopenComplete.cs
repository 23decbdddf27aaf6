namespace EvdaFen.SelfServe.App.Common.Messages
{
    /// <summary>
    /// A reopen sequence has finished, so the flow that started it can carry on.
    /// </summary>
    public class ReopenComplete : BaseMessage
    {
    }
}
