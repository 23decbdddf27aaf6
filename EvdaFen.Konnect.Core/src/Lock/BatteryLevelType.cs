/*
 * Which battery reading a level refers to: primary or secondary, under load or off load, with
 * Unknown as 0.
 */
namespace EvdaFen.Konnect.Core.Lock 
{
    public enum BatteryLevelType
    {
        Unknown = 0,
        PrimaryUnderLoad = 1,
        PrimaryOffLoad = 2,
        SecondaryUnderLoad = 3,
        SecondaryOffLoad = 4
    }
}
