/*
 * Holds the single bit value 0x01, named valueLoggingEnabled; no member has the value zero.
 */
namespace EvdaFen.Enums
{
    public enum LoggingValue
    {
        valueLoggingEnabled = 0x01
    }

}
