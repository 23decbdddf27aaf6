using System;
using System.Diagnostics;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Testing
{
    /// <summary>
    /// Log of the simulator and of the lock classes it drives: one trace line per entry, with the
    /// time, level and tag.
    /// </summary>
    public class TestLogger : ILog
    {
        public void Verbose(string tag, string text)
        {
            Write(LogLevel.Verbose, tag, text);
        }

        public void Debug(string tag, string text)
        {
            Write(LogLevel.Debug, tag, text);
        }

        public void Info(string tag, string text)
        {
            Write(LogLevel.Info, tag, text);
        }

        public void Warn(string tag, string text)
        {
            Write(LogLevel.Warn, tag, text);
        }

        public void Error(string tag, string text)
        {
            Write(LogLevel.Error, tag, text);
        }

        private static void Write(LogLevel level, string tag, string text)
        {
            Trace.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {level} {tag}: {text}");
        }
    }
}
