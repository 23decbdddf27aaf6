using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Logging;
using EvdaFen.Konnect.Core.Storage;
using EvdaFen.Konnect.Testing.Locks;

namespace EvdaFen.Konnect.Testing
{
    /// <summary>
    /// BLE adapter over simulated locks, for running without a phone radio or real locks. While a
    /// scan runs, every lock that is online and not connected advertises each
    /// AdvertisingInterval; the scan options decide which adverts are reported. A reported lock is
    /// the IBleDevice that Connect reaches.
    /// </summary>
    public class TestBleAdapter : BleAdapterBase, IBleAdapter
    {
        private static readonly string TAG = typeof(TestBleAdapter).Name;

        /// <summary>
        /// Milliseconds between two adverts of a lock.
        /// </summary>
        private const int AdvertisingInterval = 100;

        private readonly IStorage storage;
        private readonly Platform platform;
        private System.Timers.Timer advertisingTimer;

        /// <summary>
        /// The platform decides whether lock addresses are visible, as on a phone: iOS hides them.
        /// </summary>
        public TestBleAdapter(ILog logger, BleState bleState, IStorage storage, Platform platform)
            : this(logger, bleState, storage, platform, new List<TestAppLock>())
        {
        }

        private TestBleAdapter(ILog logger, BleState bleState, IStorage storage, Platform platform, List<TestAppLock> locks)
            : base(logger, storage)
        {
            this.bleState = bleState;
            this.storage = storage;
            this.platform = platform;
            Locks = locks;
        }

        public List<TestAppLock> Locks { get; }

        /// <summary>
        /// Adds the lock that build makes from a builder for lockId.
        /// </summary>
        public void AddLock(int lockId, Func<LockBuilder, TestAppLock> build)
        {
            var testAppLock = build(new LockBuilder(logger, this, lockId));
            lock (Locks)
            {
                Locks.Add(testAppLock);
            }
            logger?.Debug(TAG, $"Lock {lockId} added: {testAppLock.TestBleDeviceSettings.LockType}, {testAppLock.DeviceInfo.Address}");
        }

        /// <summary>
        /// A new adapter over the same locks.
        /// </summary>
        public IBleAdapter Create()
        {
            return new TestBleAdapter(logger, bleState, storage, platform, Locks);
        }

        public override void DoStartScan()
        {
            advertisingTimer?.Stop();
            var timer = new System.Timers.Timer(AdvertisingInterval)
            {
                AutoReset = false
            };
            // One-shot and started again after each round, so rounds never overlap.
            timer.Elapsed += (sender, e) =>
            {
                Advertise();
                if (IsScanning && timer == advertisingTimer)
                {
                    timer.Start();
                }
            };
            advertisingTimer = timer;
            timer.Start();
        }

        public override void DoStopScan()
        {
            advertisingTimer?.Stop();
            advertisingTimer = null;
        }

        protected override bool HasAccessToBLEAddresses()
        {
            return platform != Platform.Ios;
        }

        private void Advertise()
        {
            TestAppLock[] locks;
            lock (Locks)
            {
                locks = Locks.ToArray();
            }

            foreach (var testAppLock in locks.Where(x => x.BleOnline && !x.IsConnected()))
            {
                var deviceInfo = testAppLock.DeviceInfo;
                if (CanAddDevice(deviceInfo))
                {
                    OnDeviceFound(deviceInfo, testAppLock);
                }
            }
        }
    }
}
