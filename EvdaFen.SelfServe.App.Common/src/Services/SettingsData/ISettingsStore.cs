using EvdaFen.SelfServe.App.Common.Data;

namespace EvdaFen.SelfServe.App.Common.Services.SettingsData
{
    /// <summary>
    /// Local copy of the settings, keyed by setting name.
    /// </summary>
    public interface ISettingsStore : IBaseSQLiteStore<Setting>
    {
    }
}
