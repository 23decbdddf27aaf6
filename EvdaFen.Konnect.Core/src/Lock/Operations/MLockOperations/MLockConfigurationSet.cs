/*
 * Named MLock configuration presets, with Standard16Door as the zero default.
 */
namespace EvdaFen.Konnect.Core.Lock.Operations.MLockOperations
{
    public enum MLockConfigurationSet
    {
        Standard16Door = 0,
        DevKit = 1,
        SingleColumn = 2
    }
}
