/*
 * Gives the current database folder and an array of older folder paths.
 */
using EvdaFen.SelfServe.App.Common.Logging;

namespace EvdaFen.SelfServe.App.Common.Data
{
    public interface IDatabaseFolderLocationProvider
    {
        string[] GetOldPaths();
        string GetFolderLocation();
    }
}
