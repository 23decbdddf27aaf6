// Stand-in for the phone's UI thread (Android's main Looper): one thread that runs the posted work
// in order, and the SynchronizationContext that brings awaited continuations back onto it.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Phone
{
    /// <summary>
    /// The queue of work for the main thread. Work posted by the app (BeginInvokeOnMainThread,
    /// awaited continuations) counts as activity; timer and animation ticks do not, so a run
    /// settles while a timer repeats.
    /// </summary>
    internal sealed class MainLoop
    {
        private readonly BlockingCollection<(Action Run, bool Busy)> _queue = new BlockingCollection<(Action Run, bool Busy)>();

        /// <summary>The thread that runs the loop.</summary>
        public Thread Thread { get; set; } = Thread.CurrentThread;

        /// <summary>When the last piece of app work was posted or ran.</summary>
        public DateTime LastActivity { get; private set; } = DateTime.UtcNow;

        /// <summary>Called with any exception thrown by a piece of work.</summary>
        public Action<Exception> OnError { get; set; }

        public bool IsMainThread => Thread.CurrentThread == Thread;

        public void Post(Action action, bool busy = true)
        {
            if (busy)
            {
                LastActivity = DateTime.UtcNow;
            }
            _queue.Add((action, busy));
        }

        /// <summary>Marks the loop as active now (a command was run).</summary>
        public void Touch()
        {
            LastActivity = DateTime.UtcNow;
        }

        /// <summary>Runs one piece of work, waiting up to timeoutMs for it; false when none came.</summary>
        public bool RunOne(int timeoutMs)
        {
            if (!_queue.TryTake(out var work, timeoutMs))
            {
                return false;
            }
            if (work.Busy)
            {
                LastActivity = DateTime.UtcNow;
            }
            try
            {
                work.Run();
            }
            catch (Exception e)
            {
                OnError?.Invoke(e);
            }
            return true;
        }
    }

    /// <summary>
    /// Posts continuations onto the main loop, as the UI thread's context does on the phone.
    /// </summary>
    internal sealed class MainLoopSynchronizationContext : SynchronizationContext
    {
        private readonly MainLoop _loop;

        public MainLoopSynchronizationContext(MainLoop loop)
        {
            _loop = loop;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _loop.Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (_loop.IsMainThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                _loop.Post(() =>
                {
                    try
                    {
                        d(state);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
