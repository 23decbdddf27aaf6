// Stand-in for the App Center SDK (not served): errors and crashes are recorded with the names and
// sizes of their attachments, not sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        /// <summary>
        /// Asked for the attachments of a crash report when a crash is recorded.
        /// </summary>
        public static Func<ErrorReport, IEnumerable<ErrorAttachmentLog>> GetErrorAttachments { get; set; }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            var props = properties == null ? "" : string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
            AppCenter.Record($"TrackError [{exception?.GetType().Name}: {exception?.Message}] {{{props}}}{Describe(attachments)}");
        }

        internal static void RecordCrash(Exception exception)
        {
            var report = new ErrorReport(exception);
            var attachments = GetErrorAttachments?.Invoke(report);
            AppCenter.Record($"Crash [{exception?.GetType().Name}: {exception?.Message}]{Describe(attachments)}");
        }

        private static string Describe(IEnumerable<ErrorAttachmentLog> attachments)
        {
            if (attachments == null) return "";
            return " attachments [" + string.Join(", ", attachments.Select(a => $"{a.FileName} {a.ContentType} {a.Data?.Length ?? 0} bytes")) + "]";
        }
    }

    /// <summary>
    /// The crash that a report is made for.
    /// </summary>
    public class ErrorReport
    {
        public ErrorReport(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    public class ErrorAttachmentLog
    {
        public byte[] Data { get; private set; }
        public string FileName { get; private set; }
        public string ContentType { get; private set; }

        public static ErrorAttachmentLog AttachmentWithBinary(byte[] data, string fileName, string contentType)
        {
            return new ErrorAttachmentLog { Data = data, FileName = fileName, ContentType = contentType };
        }
    }
}
