namespace EvdaFen.SelfServe.App.Common.Messages
{
    /// <summary>
    /// The platform is tearing the application down; receivers drop their subscriptions.
    /// </summary>
    public class ApplicationDestroyed : BaseMessage
    {
    }
}
