using System;

namespace EvdaFen.AppLockAccess
{
    /// <summary>
    /// An operation on an app lock did not complete. The message is the lock library's error, e.g.
    /// "Sign in failed" or "Unable to connect to lock", which callers tell apart.
    /// </summary>
    public class AppLockOperationFailedException : Exception
    {
        public AppLockOperationFailedException(string message) : base(message)
        {
        }
    }
}
