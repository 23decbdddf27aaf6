/*
 * Maps close reason codes to fixed display texts and back through one dictionary, so both lookups
 * stay consistent.
 */
using System.Collections.Generic;

namespace EvdaFen.Konnect.Core.Lock
{
    internal class LockCloseReasons
    {
        private static readonly Dictionary<ReasonCode, string> reasonMap = new Dictionary<ReasonCode, string>
        {
            { ReasonCode.BleUnavailable,         "Lock Force Closed, BLE Unavailable"},
            { ReasonCode.LostConnection,         "Lost connection with lock" },
            { ReasonCode.NotFound,               "Lock not detected" },
            { ReasonCode.LockDetectionInterrupted, "Lock detection interupted, force closing door" }
        };

        /// <summary>
        /// Returns null for any code without a text, such as NotApplicable or Unknown.
        /// </summary>
        public static string GetReason(ReasonCode reasonCode)
        {
            if (!reasonMap.ContainsKey(reasonCode))
            {
                return null;
            }

            return reasonMap[reasonCode];
        }

        /// <summary>
        /// The reverse lookup is an exact, case-sensitive linear match on the text. Blank text
        /// gives NotApplicable, and unmatched text gives Unknown.
        /// </summary>
        public static ReasonCode GetReason(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return ReasonCode.NotApplicable;
            }

            foreach (var kvp in reasonMap)
            {
                if (kvp.Value == text)
                {
                    return kvp.Key;
                }
            }

            return ReasonCode.Unknown;
        }
    }
}
