/*
 * Logs at five levels, with Initialise and Close. The LogLevel enum orders levels from Error, the
 * lowest value, up to Verbose.
 */
namespace EvdaFen.SelfServe.App.Common.Logging
{
    public interface ILogger
    {
        void LogVerbose(string message);
        void LogDebug(string message);
        void LogInfo(string message);
        void LogWarning(string message);
        void LogError(string message);
        void Close();
        void Initialise();
    }

    public enum LogLevel
    {
        Error,
        Warn,
        Info,
        Debug,
        Verbose
    }
}
