/*
 * Contract for one async run on a single lock id, cancellable through a plain CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Tasks
{
    public interface IUpdateLockerStateTaskRunner
    {
        Task Run(CancellationToken token, int lockId);
    }
}
