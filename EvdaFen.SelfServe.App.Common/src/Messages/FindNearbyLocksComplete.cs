using EvdaFen.SelfServe.App.Common.Core.Locks;

namespace EvdaFen.SelfServe.App.Common.Messages
{
    /// <summary>
    /// Sent when a scan for nearby locks ends, with the locks it found sorted into buckets.
    /// </summary>
    public class FindNearbyLocksComplete : BaseMessage
    {
        /// <summary>
        /// Success when the scan delivered its locks, Timeout when it delivered none, Unavailable
        /// when Bluetooth could not be used to scan.
        /// </summary>
        public enum FindLocksResult
        {
            Success,
            Timeout,
            Unavailable
        }

        public FindLocksResult Result { get; }

        /// <summary>
        /// Null when the scan delivered no locks.
        /// </summary>
        public AppLocks Locks { get; }

        public FindNearbyLocksComplete(FindLocksResult result, AppLocks locks)
        {
            Result = result;
            Locks = locks;
        }
    }
}
