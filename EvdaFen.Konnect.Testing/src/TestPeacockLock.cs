/*
 * Simulates a Peacock lock for tests: the constructor sets device info from the Peacock firmware
 * bytes. An expected disconnect marks the BLE link offline. When a close-after delay is set, a
 * timer thread puts the link back online once after that delay.
 */
using System.Timers;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Testing.Locks
{
    public class TestPeacockLock : TestAppLock
    {
        public TestPeacockLock(ILog logger, IBleAdapter bleAdapter, string name,
          TestAppLockDeviceSettings settings)
          : base(logger, bleAdapter, name, settings)
        {
            var deviceInfo = ByteArrayBuilder.Create();
            deviceInfo.Append(Consts.FIRMWARE_PEACOCK.ToArray());

            SetDeviceInfo(deviceInfo.ToArray());
        }

        public override void Disconnect(bool expected = true)
        {
            base.Disconnect(expected);
            if (expected)
            {
                if (BleOnline)
                {
                    BleOnline = false;
                }

                if (TestBleDeviceSettings.CloseAfter != 0)
                {
                    // CloseAfter is taken as seconds, so a value of 5 gives a 5000 ms interval.
                    var reopenTimer = new Timer(TestBleDeviceSettings.CloseAfter * 1000);
                    reopenTimer.Elapsed += (sender, e) =>
                    {
                        BleOnline = true;
                    };

                    // Fires a single time; otherwise the timer would keep setting BleOnline on
                    // every interval.
                    reopenTimer.AutoReset = false;
                    reopenTimer.Start();
                }
            }
        }
    }
}
