/*
 * Reads a file's whole content as a string, writes content to a new file, and deletes a file's
 * content, each by path.
 */
namespace EvdaFen.SelfServe.App.Common.Utils
{
    public interface IFileEditor
    {
        string ReadAllContent(string fileNameAndPath);

        void WriteAllContentToNewFile(string fileNameAndPath, string content);

        void DeleteContent(string fileNameAndPath);
    }
}
