using System.Threading;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Tasks
{
    /// <summary>
    /// Interface for the TaskRunner
    /// </summary>
    public interface ITaskRunner
    {
        /// <summary>
        /// Start the Run
        /// </summary>
        /// <param name="token">cancellation Token.</param>
        /// <returns></returns>
        Task Run(CancellationToken token);
    }
}
