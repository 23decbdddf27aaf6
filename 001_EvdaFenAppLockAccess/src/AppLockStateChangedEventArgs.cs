using System;

namespace EvdaFen.AppLockAccess
{
    /// <summary>
    /// The lock's State changed.
    /// </summary>
    public class AppLockStateChangedEventArgs : EventArgs
    {
        public int LockId { get; }

        public AppLockState OldState { get; }

        public AppLockState NewState { get; }

        public AppLockStateChangedEventArgs(int lockId, AppLockState oldState, AppLockState newState)
        {
            LockId = lockId;
            OldState = oldState;
            NewState = newState;
        }
    }
}
