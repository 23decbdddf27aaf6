/*
 * Describes one named set of simulated locks, given as JsonLock entries, together with whether
 * that set is selected.
 */
using EvdaFen.SelfServe.App.Simulator.Json;

namespace EvdaFen.SelfServe.App.Common.Config
{
    public class LockSimulatorConfiguration
    {
        public string Name { get; set; }
        public bool Selected { get; set; }
        public JsonLock[] LockConfigurations { get; set; }
    }
}
