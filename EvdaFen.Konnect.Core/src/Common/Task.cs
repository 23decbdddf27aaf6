using System;
using System.Timers;

namespace EvdaFen.Konnect.Core.Common
{
    /// <summary>
    /// Runs an action once on a timer thread after a delay in milliseconds.
    /// </summary>
    public static class Task
    {
        public static void ScheduleTask(Action action, int delayInMilliseconds)
        {
            var timer = new Timer(Math.Max(1, delayInMilliseconds))
            {
                AutoReset = false
            };
            timer.Elapsed += (sender, e) =>
            {
                timer.Dispose();
                action();
            };
            timer.Start();
        }
    }
}
