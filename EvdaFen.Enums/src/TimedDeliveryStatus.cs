/*
 * Lists timed delivery progress states, numbered from one, so a default zero matches none.
 */
namespace EvdaFen.Enums
{
    public enum TimedDeliveryStatus
    {
        LabelCreated = 1,
        ItemCollected = 2,
        ItemDelivered = 3,
        FailedDelivery = 4
    }
}
