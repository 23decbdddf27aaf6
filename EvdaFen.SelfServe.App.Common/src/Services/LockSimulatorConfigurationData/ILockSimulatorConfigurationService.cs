/*
 * Keeps named lock simulator JSON configurations: store one, fetch one by name or all of them,
 * remove one or all, and mark every configuration as not selected.
 */
using EvdaFen.SelfServe.App.Common.Data;
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Common.Services.LockSimulatorConfigurationData
{
    public interface ILockSimulatorConfigurationService
    {
        void Store(LockSimulatorJsonConfiguration configuration);

        LockSimulatorJsonConfiguration GetConfiguration(string name);

        IList<LockSimulatorJsonConfiguration> GetConfigurations();

        void Remove(LockSimulatorJsonConfiguration configuration);

        void RemoveAll();

        void SetAllNotSelected();
    }
}
