/*
 * Zips the files in a folder that match a search pattern into one archive written in that same
 * folder, and returns the archive's path. GetArchive returns null when nothing matches.
 * CreateArchive returns null if the archive file is absent after writing.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using EvdaFen.SelfServe.App.Common.Logging;

namespace EvdaFen.SelfServe.App.Common.Services
{
    public class FileArchiveService : IFileArchiveService
    {
        private readonly ILogger _logger;

        public FileArchiveService(ILogger logger)
        {
            _logger = logger;
        }

        public string GetArchive(string fileFolderPath, string filesSearchPattern, string archiveFileName)
        {
            // Searches only the top folder. Directory.GetFiles throws if the folder does not
            // exist, and the exception goes to the caller.
            var filePaths = Directory.GetFiles(fileFolderPath, filesSearchPattern);
            _logger.LogDebug($"{GetType().Name} - {filePaths.Length} files found to archive");
            if (filePaths.Length == 0)
            {
                return null;
            }

            return CreateArchive(fileFolderPath, filePaths, archiveFileName);
        }

        private string CreateArchive(string fileFolderPath, string[] filePaths, string archiveFileName)
        {
            var fileNames = filePaths.Select(Path.GetFileName);
            _logger.LogDebug($"{GetType().Name} - Archiving files: [{string.Join(",", fileNames)}]");
            var archiveFilePath = Path.Combine(fileFolderPath, archiveFileName);
            FileStream fileStream;
            // FileMode.Create overwrites any earlier archive of that name, so each call rebuilds
            // it from the current matching files.
            using (fileStream = new FileStream(archiveFilePath, FileMode.Create))
            {
                using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Create))
                {
                    foreach (var file in filePaths)
                    {
                        // Entries are stored by file name only, so the archive has no subfolders.
                        archive.CreateEntryFromFile(file, Path.GetFileName(file));
                    }
                }
            }

            fileStream.Close();

            // Checked on disk after both streams are disposed; a missing file gives null instead
            // of a path.
            if (!File.Exists(archiveFilePath))
            {
                _logger.LogWarning($"{GetType().Name} - Archive file failed to create");
                return null;
            }

            return archiveFilePath;
        }
    }
}
