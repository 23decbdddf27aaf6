namespace EvdaFen.Enums
{
    /// <summary>
    /// Indicates which type of message it is: sent now or sent later.
    /// </summary>
    public enum MessageSendType
    {
        /// <summary>
        /// Message gets sent immediately.
        /// </summary>
        SendNow = 1,
        
        /// <summary>
        /// Message does not get sent immediately. So the SendTime on the message
        /// tells it when it should be sent.
        /// </summary>
        DelayedSend = 2
    }
}
