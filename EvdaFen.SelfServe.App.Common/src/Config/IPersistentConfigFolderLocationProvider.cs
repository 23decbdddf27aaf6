namespace EvdaFen.SelfServe.App.Common.Config
{
    /// <summary>
    /// The folder, given by the platform, that holds the persisted config file.
    /// </summary>
    public interface IPersistentConfigFolderLocationProvider
    {
        string GetFolderLocation();
    }
}
