using System;

namespace EvdaFen.AppLockAccess
{
    /// <summary>
    /// The lock's State changed; the sender's State is the new one.
    /// </summary>
    public class AppLockStateChangedEventArgs : EventArgs
    {
    }
}
