/*
 * Wraps one status text in a BaseMessage subtype, set through the constructor or the property.
 */
using EvdaFen.SelfServe.App.Common.Messages;

namespace EvdaFen.SelfServe.App.Tasks.Refresh
{
    public class RefreshStatusMessage : BaseMessage
    {
        public string Message { get; set; }

        /// <summary>
        /// Leaves Message null until it is assigned.
        /// </summary>
        public RefreshStatusMessage(){}

        public RefreshStatusMessage(string message)
        {
            this.Message = message;
        }
    }
}
