using EvdaFen.SelfServe.App.Common.Messages;

namespace EvdaFen.SelfServe.App.Tasks.RetrieveConfig
{
    /// <summary>
    /// A progress line of the config retrieval, sent under its class name.
    /// </summary>
    public class RetrieveConfigStatusMessage : BaseMessage
    {
        public string Message { get; set; }

        public RetrieveConfigStatusMessage(string message)
        {
            Message = message;
        }
    }
}
