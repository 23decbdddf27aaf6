using System;
using System.Text.RegularExpressions;

namespace EvdaFen.Konnect.Core.Lock.Events
{
    /// <summary>
    /// Read from the GetStatus messages a lock watching for closure sends: "Lock not detected -
    /// it may be powered off or out of range: Ns" while it is missing and "Lock back in range: Ns"
    /// when it is seen again, N being the seconds it has been missing.
    /// </summary>
    public class LockOutOfRangeEventArgs : EventArgs
    {
        private static readonly Regex NotDetected = new Regex(@"^Lock not detected - it may be powered off or out of range: ([0-9.,]+)s$");
        private static readonly Regex BackInRange = new Regex(@"^Lock back in range: ([0-9.,]+)s$");

        /// <summary>
        /// Null for any other message.
        /// </summary>
        public static LockOutOfRangeEventArgs Parse(string message)
        {
            if (string.IsNullOrWhiteSpace(message) || !(NotDetected.IsMatch(message) || BackInRange.IsMatch(message)))
            {
                return null;
            }

            return new LockOutOfRangeEventArgs();
        }
    }
}
