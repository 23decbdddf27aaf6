using System;

namespace EvdaFen.AppLockAccess
{
    /// <summary>
    /// The door opened; TimeTakenInMilliseconds is how long the operation took up to the open.
    /// </summary>
    public class AppLockOpenedEventArgs : EventArgs
    {
        public int LockId { get; }

        public int TimeTakenInMilliseconds { get; }

        public AppLockOpenedEventArgs(int lockId, int timeTakenInMilliseconds)
        {
            LockId = lockId;
            TimeTakenInMilliseconds = timeTakenInMilliseconds;
        }
    }
}
