/*
 * Implements IFeatureToggles with every toggle off. Getters return fixed values (-1, false or an
 * empty string), and setters discard what they are given.
 */
namespace EvdaFen.SelfServe.App.Common.Services
{
    public class FeatureTogglesOff : IFeatureToggles
    {
        public int BleLockSimulatorConfig
        {
            get => -1;
            set { }
        }

        public bool UseBleLockSimulator
        {
            get => false;
            set { }
        }

        public string CustomLockersText
        {
            get => string.Empty;
            set {}
        }

        public bool UseCollectionsEnhancements
        {
            get => false;
            set { }
        }

        public bool BlockApiCalls
        {
            get => false;
            set { }
        }

        public bool IsRainbowMode
        {
            get => false;
            set { }
        }
    }
}
