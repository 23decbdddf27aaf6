/*
 * Contract with one awaitable entry point, StartScanningAsync, and no other members.
 */
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Workflows
{
    public interface ILockerSearchManager
    {
        Task StartScanningAsync();
    }
}
