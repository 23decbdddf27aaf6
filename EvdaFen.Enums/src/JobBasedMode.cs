/*
 * Job-based modes with implicit values: Only 0, Mixed 1 and Disabled 2, so Only is the default.
 */
namespace EvdaFen.Enums
{
    public enum JobBasedMode
    {
        Only,
        Mixed,
        Disabled
    }
}
