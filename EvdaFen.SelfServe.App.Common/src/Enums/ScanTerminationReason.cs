/*
 * Why a lock scan stopped: all targeted locks found, completion, or timeout.
 */
namespace EvdaFen.SelfServe.App.Common.Enums
{
    public enum ScanTerminationReason
    {
        AllTargetedLocksFound,
        Complete,
        Timeout
    }
}
