/*
 * A four-level scale from Debug to Error, separate from the five-level LogLevel.
 */
namespace EvdaFen.SelfServe.App.Common.Logging
{
    public enum LoggingLevel
    {
        Debug,
        Info,
        Warn,
        Error
    }
}
