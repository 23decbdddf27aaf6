/*
 * Builds simulated BLE adapters filled with test locks and renders those locks as text. SetConfig
 * takes preset JSON from Consts or the caller's JSON and runs it through JsonLockDeserialiser. It
 * registers one lock per entry, and Build turns each JsonLock into LockBuilder calls. Every
 * adapter a helper creates shares that helper's storage and its single TestLogger.
 */
using System;
using System.Linq;
using System.Text;
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockSDK.SeldavanUtils;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Storage;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Testing;
using EvdaFen.Konnect.Testing.Locks;
using EvdaFen.SelfServe.App.Simulator;
using EvdaFen.SelfServe.App.Simulator.Json;
using Simulator.Lockers;

namespace Simulator
{
    public class TestBleAdapterHelper
    {
        private readonly IStorage _storage;
        private readonly TestLogger _logger;

        public TestBleAdapterHelper(IStorage storage)
        {
            _storage = storage;
            _logger = new TestLogger();
        }

        /// <summary>
        /// Config 0, 1 and 2 replace any passed json with the matching preset, and any other number
        /// uses json as given; the default empty string, like invalid JSON, gives an adapter with
        /// no locks.
        /// </summary>
        public TestBleAdapter SetConfig(int config, string json = "")
        {
            switch (config)
            {
                case 0:
                    json = Consts.NoLocks;
                    break;
                case 1:
                    json = Consts.ContainsDelivery;
                    break;
                case 2:
                    json = Consts.AvailableForDynamic;
                    break;
            }

            var jsonLocks = JsonLockDeserialiser.DeserialiseCustomJsonLocks(json);

            // The adapter starts with Bluetooth on and reports Android as its platform.
            var testBleAdapter = new TestBleAdapter(_logger, BleState.On, _storage, Platform.Android);

            foreach (var jsonLock in jsonLocks)
            {
                // Build receives the builder that the adapter passes to this callback for the
                // given lock id.
                testBleAdapter.AddLock(jsonLock.LockId, builder =>
                    Build(builder, jsonLock)
                );
            }

            return testBleAdapter;
        }

        /// <summary>
        /// Returns a message instead of failing for a null adapter or one without locks, and skips
        /// null lock entries.
        /// </summary>
        public static string TestLocksToString(TestBleAdapter testBleAdapter)
        {
            if (testBleAdapter == null)
                return "Test BLE Adapter not running";

            if (testBleAdapter.Locks == null || !testBleAdapter.Locks.Any())
                return "No locks configured";

            var sb = new StringBuilder();
            foreach (var testBleLock in testBleAdapter.Locks)
            {
                if (testBleLock == null)
                    continue;

                sb.AppendLine($"Name: {testBleLock.Id} ({testBleLock.DeviceInfo.Name})");
                // Dynamic state and door size are printed only for TestEleLock2 locks, by decoding
                // their custom data.
                if (testBleLock is TestEleLock2 testEleLock2)
                {
                    var customData = new DynamicCustomData(new[] { testEleLock2.LockCustomData });
                    sb.AppendLine($"Dyn Status: {customData.DynamicState}");
                    sb.AppendLine($"Door Size: {customData.DoorSize}");
                }

                sb.AppendLine($"Is Open: {testBleLock.IsLockOpen}");
                sb.AppendLine($"Type: {testBleLock.TestBleDeviceSettings.LockType}");
                sb.AppendLine("-----");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Maps one JsonLock onto the builder, applying optional values only when present so absent
        /// ones keep the builder's defaults.
        /// </summary>
        private static TestAppLock Build(LockBuilder testAppLockBuilder, JsonLock l)
        {
                    testAppLockBuilder.AsLockType(LockType.Eleven);

                    // A blank master key falls back to a fixed default key, and the encryption key
                    // below does the same.
                    if (string.IsNullOrWhiteSpace(l.MasterDoorKey))
                        testAppLockBuilder = testAppLockBuilder.WithKey("5E647C6D8CAB411E8451C3DD8C764D7B");
                    else
                        testAppLockBuilder = testAppLockBuilder.WithKey(l.MasterDoorKey);

                    if (string.IsNullOrWhiteSpace(l.EncryptionKey))
                        testAppLockBuilder = testAppLockBuilder.WithEncryptionKey("5E647C6D8CAB411E8451C3DD8C764D7B");
                    else
                        testAppLockBuilder = testAppLockBuilder.WithEncryptionKey(l.EncryptionKey);

                    // A CloseAfter of 0, which is also the value when it is absent from the JSON,
                    // is not applied.
                    if (l.CloseAfter > 0)
                        testAppLockBuilder = testAppLockBuilder.WithCloseAfter(l.CloseAfter);

                    if (l.IsOpen.HasValue)
                        testAppLockBuilder = testAppLockBuilder.WithInitiallyOpenState(l.IsOpen.Value);


                    // The group id is always 1, while state and size come from the JSON.
                    testAppLockBuilder = testAppLockBuilder.WithCustomData(CustomDataHelper.GetCustomData(l.DynamicLockerState, 1, l.Size));

                    // Free-door keys are added as secondary keys only when present.
                    if (!string.IsNullOrWhiteSpace(l.CarrierFreeDoorKey))
                        testAppLockBuilder = testAppLockBuilder.WithSecondaryKey((int)SecondaryAccessType.CarrierFreeDoorKey,
                            new SecondaryKey(l.CarrierFreeDoorKey, true));

                    if (!string.IsNullOrWhiteSpace(l.FieldCompanyFreeDoorKey))
                        testAppLockBuilder = testAppLockBuilder.WithSecondaryKey((int)SecondaryAccessType.CarrierFreeDoorKey,
                            new SecondaryKey(l.FieldCompanyFreeDoorKey, true));


                    // An engineer key takes precedence over the code pair. When it is blank but
                    // both codes are present, a hash of CompanyCode, CollectionCode and LockId
                    // (for example 2365) goes into the engineer-key slot instead. With neither, no
                    // engineer key is set.
                    if (!String.IsNullOrWhiteSpace(l.EngineerKey))
                    {
                        testAppLockBuilder = testAppLockBuilder.WithSecondaryKey((int)SecondaryAccessType.EngineerKey,
                            new SecondaryKey(l.EngineerKey, true));
                    }
                    else if (!String.IsNullOrWhiteSpace(l.CollectionCode) && !String.IsNullOrWhiteSpace(l.CompanyCode))
                    {
                        string hashedCC = OneTimeAccessEncryption.GenerateHash(
                            new OneTimeAccessHashParams(l.CompanyCode, l.CollectionCode, l.LockId)
                        );
                        testAppLockBuilder = testAppLockBuilder.WithSecondaryKey((int)SecondaryAccessType.EngineerKey,
                            new SecondaryKey(hashedCC, true));
                    }

                    var testAppLock = testAppLockBuilder.Build();
                
            return testAppLock;
        }

    }
}
