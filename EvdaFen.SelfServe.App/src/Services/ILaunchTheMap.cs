/*
 * Launches a map at a latitude and longitude with a label.
 */
namespace EvdaFen.SelfServe.App.Services
{
    public interface ILaunchTheMap
    {
        void Launch(double lat, double lon, string label);
    }
}
