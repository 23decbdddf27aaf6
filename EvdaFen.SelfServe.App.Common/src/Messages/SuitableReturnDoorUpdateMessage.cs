using EvdaFen.SelfServe.App.Common.Services;

namespace EvdaFen.SelfServe.App.Common.Messages
{
    /// <summary>
    /// Tells the suitable return door page which door to show next.
    /// </summary>
    public class SuitableReturnDoorUpdateMessage : BaseMessage
    {
        public SuitableLockerFoundResult SuitableLockerFound { get; }

        public SuitableReturnDoorUpdateMessage(SuitableLockerFoundResult suitableLockerFound)
        {
            SuitableLockerFound = suitableLockerFound;
        }
    }
}
