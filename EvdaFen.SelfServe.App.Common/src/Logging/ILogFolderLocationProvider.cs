/*
 * Gives the current log folder and an array of older folder paths.
 */
namespace EvdaFen.SelfServe.App.Common.Logging
{
    public interface ILogFolderLocationProvider
    {
        string[] GetOldPaths();
        string GetFolderLocation();
    }
}
