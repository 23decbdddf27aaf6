/*
 * Treats every pick wave method except SingleItemOrMultipleTote as tote-based, undefined values
 * included.
 */
namespace EvdaFen.Enums
{
    public static class PickWaveMethodExtensions
    {
        public static bool IsTotePickWaveMethod(this PickWaveMethod pickWaveMethod)
        {
            return pickWaveMethod != PickWaveMethod.SingleItemOrMultipleTote;
        }
    }
}
