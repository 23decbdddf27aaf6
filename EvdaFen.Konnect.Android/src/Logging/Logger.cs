/*
 * Forwards ILog calls to Android's Log. Each method writes only when the configured level is at
 * least the level it guards, and the parameterless constructor selects All.
 */
using EvdaFen.Konnect.Core.Logging;
using AndroidLog = global::Android.Util.Log;


namespace EvdaFen.Konnect.Android.Logging
{
    public class Logger : ILog
    {
        /// <summary>
        /// Set only in the constructor, so the filtering level cannot change after a Logger is
        /// built.
        /// </summary>
        private LogLevel logLevel;

        public Logger(LogLevel logLevel)
        {
            this.logLevel = logLevel;
        }

        public Logger() : this(LogLevel.All)
        {
        }
        
        public void Verbose(string tag, string text)
        {
            if (logLevel >= LogLevel.All)
            {
                AndroidLog.Verbose(tag, text);
            }
        }

        public void Debug(string tag, string text)
        {
            if (logLevel >= LogLevel.Debug)
            {
                AndroidLog.Debug(tag, text);
            }
        }

        public void Info(string tag, string text)
        {
            if (logLevel >= LogLevel.Info)
            {
                AndroidLog.Info(tag, text);
            }
        }

        public void Warn(string tag, string text)
        {
            if (logLevel >= LogLevel.Warn)
            {
                AndroidLog.Warn(tag, text);
            }
        }

        public void Error(string tag, string text)
        {
            if (logLevel >= LogLevel.Error)
            {
                AndroidLog.Error(tag, text);
            }
        }
    }
}
