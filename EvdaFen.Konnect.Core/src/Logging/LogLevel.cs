/*
 * Severities ordered from Error at 0 to Verbose at 4, so a higher value means more detail.
 */
namespace EvdaFen.Konnect.Core.Logging
{
    public enum LogLevel
    {
        Error,
        Warn,
        Info,
        Debug,
        Verbose
    }

}
