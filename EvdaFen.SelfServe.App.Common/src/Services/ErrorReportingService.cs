/*
 * Attaches zipped log and database files to App Center crash and error reports.
 * ConfigureCrashHandling registers a callback, so crash reports gather attachments when App Center
 * asks for them. TrackError builds the attachments straight away for a handled exception. Both
 * paths use GetErrorAttachments, which closes the logger, has the archive service zip the log and
 * database folders using patterns and names from configuration, and reads the zips into memory.
 * Any failure while gathering is logged and becomes an empty attachment array, so the report
 * itself still goes ahead.
 */
namespace EvdaFen.SelfServe.App.Common.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;

    using Microsoft.AppCenter.Crashes;

    using SelfServe.App.Common.Config;
    using SelfServe.App.Common.Data;
    using SelfServe.App.Common.Logging;

    public class ErrorReportingService : IErrorReportingService
    {
        private readonly ILogger _logger;
        private readonly IAppConfiguration _appConfiguration;
        private readonly ILogFolderLocationProvider _logFolderLocationProvider;
        private readonly IDatabaseFolderLocationProvider _databaseFolderLocationProvider;
        private readonly IFileArchiveService _fileArchiveService;

        private static string ClassName => $"[{nameof(ErrorReportingService)}]";

        public ErrorReportingService(
            ILogger logger,
            IAppConfiguration appConfiguration,
            ILogFolderLocationProvider logFolderLocationProvider,
            IDatabaseFolderLocationProvider databaseFolderLocationProvider,
            IFileArchiveService fileArchiveService)
        {
            _logger = logger;
            _appConfiguration = appConfiguration;
            _logFolderLocationProvider = logFolderLocationProvider;
            _databaseFolderLocationProvider = databaseFolderLocationProvider;
            _fileArchiveService = fileArchiveService;
        }

        public void ConfigureCrashHandling()
        {
            var methodId = ClassName + $".[{nameof(ConfigureCrashHandling)}]";

            _logger.LogDebug($"{methodId} Configuring error attachments for AppCenter");
            // The report argument is ignored; every crash report gets the attachments as they
            // stand when App Center calls back.
            Crashes.GetErrorAttachments = report => GetErrorAttachments();
        }

        public void TrackError(Exception ex, Dictionary<string, string> errorPayload = null)
        {
            var methodId = ClassName + $".[{nameof(TrackError)}]";

            _logger.LogDebug($"{methodId} Sending error to AppCenter");
            // Attachments are built before the call, so each tracked error also closes the logger
            // as part of building them.
            Crashes.TrackError(ex, errorPayload, GetErrorAttachments());
        }

        private ErrorAttachmentLog[] GetErrorAttachments()
        {
            var methodId = ClassName + $".[{nameof(GetErrorAttachments)}]";
            // Every path below assigns a non-null array before the return, so null is never
            // returned.
            ErrorAttachmentLog[] errorAttachmentLogs = null;

            try
            {
                var logFolderPath = _logFolderLocationProvider.GetFolderLocation();
                var dbFolderPath = _databaseFolderLocationProvider.GetFolderLocation();

                _logger.LogDebug(methodId +
                                 $" Log folder location: {logFolderPath} - " +
                                 $"Search Pattern: {_appConfiguration.LogFilesSearchPattern ?? "null"} - " +
                                 $"Archive: {_appConfiguration.CrashLogArchiveFileName ?? "null"}");


                _logger.LogDebug(methodId + " Getting Seldavan Mobile crash log archive for AppCenter");

                // Close the existing logger, so any pending log writes are finished, before accessing them
                _logger.Close();

                // Each archive is written into the folder it zips, under the configured archive
                // file name.
                var logFilesArchivePath = _fileArchiveService.GetArchive(
                    logFolderPath,
                    _appConfiguration.LogFilesSearchPattern,
                    _appConfiguration.CrashLogArchiveFileName);

                var dbFilesArchivePath = _fileArchiveService.GetArchive(
                    dbFolderPath,
                    _appConfiguration.DbFilesSearchPattern,
                    _appConfiguration.DbArchiveFileName);


                // Without a log archive no attachments are sent at all, even if a database archive
                // was made.
                if (logFilesArchivePath == null)
                {
                    _logger.LogWarning(methodId + " No crash log archive found");
                    return Array.Empty<ErrorAttachmentLog>();
                }

                var logFilesBytes = File.ReadAllBytes(logFilesArchivePath);
                var logAttachment = ErrorAttachmentLog.AttachmentWithBinary(logFilesBytes, _appConfiguration.CrashLogArchiveFileName, "application/zip");

                // With no database archive, only the log zip is sent.
                if (dbFilesArchivePath == null)
                {
                    return new[] { logAttachment };
                }

                var dbFilesBytes = File.ReadAllBytes(dbFilesArchivePath);
                
                // Log zip first, then database zip, each named with its configured archive file
                // name and sent as application/zip.
                errorAttachmentLogs = new[] 
                { 
                    logAttachment, 
                    ErrorAttachmentLog.AttachmentWithBinary(dbFilesBytes, _appConfiguration.DbArchiveFileName, "application/zip") 
                };
            }
            catch (Exception ex)
            {
                // Catches every exception, including failures in GetArchive and in file reads, so
                // neither TrackError nor the crash callback sees it.
                _logger.LogError($"{methodId} Exception caught during crash log archiving: {ex}");
                errorAttachmentLogs = Array.Empty<ErrorAttachmentLog>();
            }
            return errorAttachmentLogs;
        }
    }
}
