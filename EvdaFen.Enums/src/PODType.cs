/*
 * Delivery outcome kinds; Unknown is -1, so the default value zero names no member.
 */
namespace EvdaFen.Enums
{
    public enum PODType
    {
        Unknown = -1,
        SuccessfulDelivery = 1,
        FailedDelivery = 2,
        ReturnToSender = 3
    }
}
