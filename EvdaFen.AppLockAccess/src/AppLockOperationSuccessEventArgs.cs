using System;

namespace EvdaFen.AppLockAccess
{
    /// <summary>
    /// An operation completed on the sender's lock.
    /// </summary>
    public class AppLockOperationSuccessEventArgs : EventArgs
    {
    }
}
