/*
 * Reads, overwrites and deletes whole text files, running every operation under one static lock
 * shared by all instances in the process. A missing file reads as an empty string, and deleting
 * one does nothing.
 */
using System.IO;

namespace EvdaFen.SelfServe.App.Common.Utils
{
    public class FileEditor : IFileEditor
    {
        /// <summary>
        /// Static, so separate FileEditor instances still exclude one another; it has no effect
        /// across processes.
        /// </summary>
        private static readonly object FileLock = new object();

        public string ReadAllContent(string fileNameAndPath)
        {
            string cachedValue;

            lock (FileLock)
            {
                cachedValue = File.Exists(fileNameAndPath) ? File.ReadAllText(fileNameAndPath) : string.Empty;
            }

            return cachedValue;
        }

        public void WriteAllContentToNewFile(string fileNameAndPath, string content)
        {
            lock (FileLock)
            {
                // Creates the file or replaces its whole content.
                File.WriteAllText(fileNameAndPath, content);
            }
        }

        public void DeleteContent(string fileNameAndPath)
        {
            lock (FileLock)
            {
                if (File.Exists(fileNameAndPath))
                    File.Delete(fileNameAndPath);
            }
        }
    }
}
