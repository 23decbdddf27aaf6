using System;
using System.Threading.Tasks;

namespace EvdaFen.Konnect.Core.Extensions
{
    public static class TaskCompletionSourceExtensions
    {
        /// <summary>
        /// The source's task, or, when it has not completed within timeout, the value of onTimeout.
        /// The source itself is left as it is.
        /// </summary>
        public static async Task<T> TimeoutAfter<T>(this TaskCompletionSource<T> taskCompletionSource, TimeSpan timeout, Func<T> onTimeout)
        {
            var completed = await System.Threading.Tasks.Task.WhenAny(taskCompletionSource.Task, System.Threading.Tasks.Task.Delay(timeout));
            if (completed == taskCompletionSource.Task)
            {
                return await taskCompletionSource.Task;
            }

            return onTimeout();
        }
    }
}
