/*
 * Named numbers for the two secondary key slots, one and two.
 */
namespace EvdaFen.AppLockAccess.Operations
{
    public static class SecondaryKeySlots
    {
        public const int FreeDoorKey = 1;
        public const int EngineerKey = 2;
    }
}
