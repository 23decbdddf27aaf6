/*
 * Holds a controller's door count; zero or less means unconfigured.
 */
namespace EvdaFen.Konnect.Core.Lock
{
    public class MLockControllerInfo
    {
        public int DoorCount { get; internal set; }

        public bool IsConfigured => DoorCount > 0;
    }
}
