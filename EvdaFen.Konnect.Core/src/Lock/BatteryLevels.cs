/*
 * Wraps a set of battery readings so they can be enumerated, and picks out the weakest one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock
{
    public class BatteryLevels : IEnumerable<BatteryLevel>
    {
        readonly IEnumerable<BatteryLevel> batteryLevels;

        public BatteryLevels(IEnumerable<BatteryLevel> batteryLevels)
        {
            this.batteryLevels = batteryLevels;
        }

        /// <summary>
        /// Orders by Voltage when present and by Percentage otherwise, then takes the lowest.
        /// Returns null for a null set; First throws on an empty one.
        /// </summary>
        public BatteryLevel UserBatteryLevel => batteryLevels?.OrderBy(x => x.Voltage ?? x.Percentage).First();

        public IEnumerator<BatteryLevel> GetEnumerator() => batteryLevels.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => batteryLevels.GetEnumerator();
    }
}
