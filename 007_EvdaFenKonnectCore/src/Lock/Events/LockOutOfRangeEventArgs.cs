using System;
using System.Globalization;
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

        public bool OutOfRange { get; set; }

        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Null for any other message.
        /// </summary>
        public static LockOutOfRangeEventArgs Parse(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return null;
            }

            var match = NotDetected.Match(message);
            var outOfRange = match.Success;
            if (!outOfRange)
            {
                match = BackInRange.Match(message);
                if (!match.Success)
                {
                    return null;
                }
            }

            if (!double.TryParse(match.Groups[1].Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
            {
                return null;
            }

            return new LockOutOfRangeEventArgs
            {
                OutOfRange = outOfRange,
                Duration = TimeSpan.FromSeconds(seconds)
            };
        }
    }
}
