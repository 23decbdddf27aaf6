/*
 * Wraps an ILockSimulatorConfigurationStore so callers can work with single lock simulator
 * configurations. Each method forwards to the store. SetAllNotSelected reads every stored
 * configuration, clears its Selected flag and writes it back.
 */
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Data;

namespace EvdaFen.SelfServe.App.Common.Services.LockSimulatorConfigurationData
{
    using System.Collections.Generic;

    public class LockSimulatorConfigurationService : ILockSimulatorConfigurationService
    {
        private ILockSimulatorConfigurationStore _configurationStore;

        private static string ClassName { get => "[LockSimulatorConfigurationService]"; }
        public LockSimulatorConfigurationService( ILockSimulatorConfigurationStore configurationStore )
        {
            _configurationStore = configurationStore;
        }

        public void Store(LockSimulatorJsonConfiguration configuration)
        {
            // The store takes a list, so the single configuration is passed as a one-element list.
            _configurationStore.Store(new List<LockSimulatorJsonConfiguration>() { configuration });
        }

        
        public LockSimulatorJsonConfiguration GetConfiguration(string name) => _configurationStore.Get(name);

        public IList<LockSimulatorJsonConfiguration> GetConfigurations() => _configurationStore.GetAll();

        public void Remove(LockSimulatorJsonConfiguration configuration) => _configurationStore.Remove(configuration);

        public void RemoveAll() => _configurationStore.RemoveAll();

        public void SetAllNotSelected()
        {
            IList<LockSimulatorJsonConfiguration> configurations = GetConfigurations();
            foreach (LockSimulatorJsonConfiguration configuration in configurations)
            {
                // Each configuration is written back on its own right after its flag is cleared;
                // an empty store leaves the loop with nothing to do.
                configuration.Selected = false;
                Store(configuration);
            }
        }
    }
}
