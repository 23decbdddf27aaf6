/*
 * Turns a raw battery byte from a lock into a percentage, either taking it as it is or first
 * converting it to a voltage.
 */
using System;

namespace EvdaFen.Konnect.Core.Lock
{
    public class BatteryLevel
    {
        private const double ZERO_PERCENT_VOLTAGE = 9.75d;
        private const double MAX_PERCENT_VOLTAGE = 12.95d;
        private const double PERCENTAGE_MULTIPLIER = 62.5d;
        private const double MAX_VOLTAGE = 16.02d;

        public BatteryLevelType BatteryLevelType { get; private set; }
        public int Percentage { get; private set; }
        public double? Voltage { get; private set; }

        public BatteryLevel(BatteryLevelType batteryLevelType, int level, bool isBatteryLevelVoltage = false)
        {
            BatteryLevelType = batteryLevelType;
            if (isBatteryLevelVoltage)
            {
                // Byte 255 maps to MAX_VOLTAGE, so 200 gives about 12.565 V and Percentage =
                // floor((12.565 − 9.75) × 62.5) = 175.
                var voltage = level * (MAX_VOLTAGE / 255);
                Voltage = voltage;
                if (voltage >= MAX_PERCENT_VOLTAGE)
                {
                    // 200 is what the formula gives at exactly MAX_PERCENT_VOLTAGE: (12.95 − 9.75)
                    // × 62.5.
                    Percentage = 200;
                    return;
                }

                if (voltage <= ZERO_PERCENT_VOLTAGE)
                {
                    Percentage = 0;
                    return;
                }

                Percentage = (int)Math.Floor((voltage - ZERO_PERCENT_VOLTAGE) * PERCENTAGE_MULTIPLIER);
                return;
            }

            // Without the voltage flag, Voltage stays null.
            Percentage = level;
        }
    }
}
