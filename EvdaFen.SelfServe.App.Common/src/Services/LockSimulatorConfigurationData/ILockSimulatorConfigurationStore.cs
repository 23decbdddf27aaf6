using EvdaFen.SelfServe.App.Common.Data;

namespace EvdaFen.SelfServe.App.Common.Services.LockSimulatorConfigurationData
{
    /// <summary>
    /// Named lock simulator configurations, keyed by name; at most one stays selected.
    /// </summary>
    public interface ILockSimulatorConfigurationStore : IBaseSQLiteStore<LockSimulatorJsonConfiguration>
    {
    }
}
