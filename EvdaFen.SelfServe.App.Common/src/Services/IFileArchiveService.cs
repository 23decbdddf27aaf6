/*
 * Returns a string for an archive of a folder's files that match a search pattern.
 */
namespace EvdaFen.SelfServe.App.Common.Services
{
    public interface IFileArchiveService
    {
        string GetArchive(string fileFolderPath, string filesSearchPattern, string archiveFileName);
    }
}
