using System;
using System.IO;
using EvdaFen.SelfServe.App.Common.Config;

namespace EvdaFen.SelfServe.App.Common.Logging
{
    /// <summary>
    /// Writes the app's log to text files named after LogFilesPrefix in the folder the platform
    /// gives. Initialise reads the level and file limits from the configuration; nothing is written
    /// before it, and afterwards a message whose level is more verbose than LogLevel is dropped.
    /// A file that reaches LogFileMaxFileSizeInBytes is rolled over, keeping at most
    /// LogFileRetainedFileCountLimit files. Close finishes the pending writes; the next message
    /// opens the file again. One instance serves the whole app.
    /// </summary>
    public class FileLogger : ILogger
    {
        private readonly object _lock = new object();
        private readonly ILogFolderLocationProvider _logFolderLocationProvider;

        // Lazy, because building the configuration may itself need a logger.
        private readonly Lazy<IAppConfiguration> _appConfiguration;

        private bool _initialised;
        private LogLevel _logLevel;
        private string _folder;
        private string _prefix;
        private int _maxFileSizeInBytes;
        private int _retainedFileCountLimit;
        private StreamWriter _writer;

        public FileLogger(ILogFolderLocationProvider logFolderLocationProvider, Lazy<IAppConfiguration> appConfiguration)
        {
            _logFolderLocationProvider = logFolderLocationProvider;
            _appConfiguration = appConfiguration;
        }

        public void Initialise()
        {
            var configuration = _appConfiguration.Value;

            lock (_lock)
            {
                CloseWriter();
                _logLevel = configuration.LogLevel;
                _prefix = configuration.LogFilesPrefix;
                _maxFileSizeInBytes = configuration.LogFileMaxFileSizeInBytes;
                _retainedFileCountLimit = configuration.LogFileRetainedFileCountLimit;
                _folder = _logFolderLocationProvider.GetFolderLocation();
                Directory.CreateDirectory(_folder);
                _initialised = true;
            }
        }

        public void LogVerbose(string message) => Write(LogLevel.Verbose, message);

        public void LogDebug(string message) => Write(LogLevel.Debug, message);

        public void LogInfo(string message) => Write(LogLevel.Info, message);

        public void LogWarning(string message) => Write(LogLevel.Warn, message);

        public void LogError(string message) => Write(LogLevel.Error, message);

        public void Close()
        {
            lock (_lock)
            {
                CloseWriter();
            }
        }

        private string CurrentFilePath => Path.Combine(_folder, _prefix + ".log");

        private string RolledFilePath(int index) => Path.Combine(_folder, $"{_prefix}.{index}.log");

        private void Write(LogLevel level, string message)
        {
            lock (_lock)
            {
                // LogLevel runs from Error to Verbose, so a larger value is more verbose.
                if (!_initialised || level > _logLevel)
                    return;

                if (_writer == null)
                    _writer = new StreamWriter(new FileStream(CurrentFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite));

                _writer.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}");
                _writer.Flush();

                if (_writer.BaseStream.Length >= _maxFileSizeInBytes)
                    RollOver();
            }
        }

        /// <summary>
        /// The current file becomes number 1 and each older file moves up one number; the file
        /// that would pass the retained count is deleted.
        /// </summary>
        private void RollOver()
        {
            CloseWriter();

            if (_retainedFileCountLimit < 2)
            {
                File.Delete(CurrentFilePath);
                return;
            }

            var oldest = RolledFilePath(_retainedFileCountLimit - 1);
            if (File.Exists(oldest))
                File.Delete(oldest);

            for (var i = _retainedFileCountLimit - 2; i >= 1; i--)
            {
                if (File.Exists(RolledFilePath(i)))
                    File.Move(RolledFilePath(i), RolledFilePath(i + 1));
            }

            File.Move(CurrentFilePath, RolledFilePath(1));
        }

        private void CloseWriter()
        {
            _writer?.Dispose();
            _writer = null;
        }
    }
}
