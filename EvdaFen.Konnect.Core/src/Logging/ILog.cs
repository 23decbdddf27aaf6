/*
 * Logging sink with one method per severity, each taking a tag and the message text.
 */
namespace EvdaFen.Konnect.Core.Logging
{
    public interface ILog
    {
        void Verbose(string tag, string text);
        void Debug(string tag, string text);
        void Info(string tag, string text);
        void Warn(string tag, string text);
        void Error(string tag, string text);
    }
}
