/*
 * Groups the app mode, the target environment, the named lock simulator sets with their on switch,
 * a flag asking for the cache to be flushed, and mock configurations stored as plain objects.
 */
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Common.Config
{
    public class PersistentConfig
    {
        public Common.Services.AppMode Mode { get; set; }
        public Common.Services.EnvType Environment { get; set; }
        public List<LockSimulatorConfiguration> LockSimulatorConfigurations { get; set; }
        public bool LockSimulatorOn { get; set; }
        public bool FlushCache { get; set; }
        public List<object> WiremockConfigurations { get; set; }
    }
}
