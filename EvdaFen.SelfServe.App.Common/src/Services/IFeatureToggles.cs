/*
 * Development switches: lock simulator use and its config, custom locker text, blocking API calls,
 * and rainbow mode.
 */
namespace EvdaFen.SelfServe.App.Common.Services
{
    public interface IFeatureToggles
    {
        int BleLockSimulatorConfig { get; set; }
        bool UseBleLockSimulator { get; set; }
        string CustomLockersText { get; set; }
        bool BlockApiCalls { get; set; }
        bool IsRainbowMode { get; set; }
    }
}
