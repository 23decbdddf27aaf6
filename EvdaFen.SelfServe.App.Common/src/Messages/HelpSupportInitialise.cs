namespace EvdaFen.SelfServe.App.Common.Messages
{
    /// <summary>
    /// Asks for help and support to begin.
    /// </summary>
    public class HelpSupportInitialise : BaseMessage
    {
    }
}
