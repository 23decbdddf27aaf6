/*
 * Runs one asynchronous availability check and reports the outcome as a bool.
 */
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Permissions
{
    public interface IBleAvailabilityService
    {
        Task<bool> CheckBleAvailability();
    }
}
