/*
 * Availability of a timed delivery service level; Unavailable, at zero, is the default value.
 */
namespace EvdaFen.Enums
{
    public enum TimedDeliveryServiceLevelStatus
    {
        Unavailable = 0,   
        Current = 1,    
        BeingPhasedOut = 2
    }
}
