/*
 * Contract for one async run over given lock ids, handed the whole CancellationTokenSource rather
 * than a token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Tasks
{
    public interface ILockScanTaskRunner
    {
        Task Run(CancellationTokenSource cancellationTokenSource, int[] lockIds);
    }
}
