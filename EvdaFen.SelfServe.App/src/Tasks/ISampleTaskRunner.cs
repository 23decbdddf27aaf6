/*
 * Contract for one async run, handed a CancellationTokenSource rather than a plain token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Tasks
{
    public interface ISampleTaskRunner
    {
        Task Run(CancellationTokenSource cancellationTokenSource);
    }
}
