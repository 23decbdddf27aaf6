using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Testing.Locks
{
    /// <summary>
    /// A simulated lock of the EleLock2 family (EleLock2, EleLock3, Bruce, Cam2AppLock, Hulk,
    /// Eleven; the type sets the firmware it advertises). Besides the common commands it answers
    /// the extended sign-in, which can also set the custom data byte, change the signed-in key and
    /// open the door, the extended open, the custom data write and the settings of advertising
    /// rate, battery unit and default lock session. Its advert carries the door state, the custom
    /// data byte, the battery and the random number the next sign-in uses.
    /// </summary>
    public class TestEleLock2 : TestAppLock
    {
        /// <summary>
        /// The battery voltage that reads as full.
        /// </summary>
        private const double FullBatteryVoltage = 12.95;
        private const double MaxBatteryVoltage = 16.02;
        private const sbyte Temperature = 20;

        /// <summary>
        /// Size of the extended sign-in frame without its optional fields.
        /// </summary>
        private const int ExtendedSignInSize = 27;

        private const int MinAdvertisingRate = 50;
        private const int MaxAdvertisingRate = 1500;

        private readonly Semver firmwareVersion;

        public TestEleLock2(ILog logger, IBleAdapter bleAdapter, string name, TestAppLockDeviceSettings settings)
            : base(logger, bleAdapter, name, settings)
        {
            firmwareVersion = FirmwareOf(settings.LockType);
            SetCustomData(settings.CustomData?.FirstOrDefault() ?? 0);
        }

        /// <summary>
        /// The one custom data byte, whose lowest bit (the open flag in the advert) stays clear.
        /// </summary>
        public byte LockCustomData { get; private set; }

        /// <summary>
        /// Milliseconds between adverts as last set (50 to 1500); 0 until set.
        /// </summary>
        public int AdvertisingRate { get; private set; }

        /// <summary>
        /// The battery unit last set: 0 percent, 1 voltage. It is kept, not advertised.
        /// </summary>
        public byte? BatteryUnit { get; private set; }

        /// <summary>
        /// Seconds a lock session lasts unless an open says otherwise (firmware 2.2 on); 0 until set.
        /// </summary>
        public int LockSessionTimeout { get; private set; }

        /// <summary>
        /// From EleLock2 2.1 on the battery is reported as a voltage.
        /// </summary>
        private bool ReportsVoltage => firmwareVersion.Gte(Consts.FIRMWARE_ELELOCK2_1_0);

        protected override byte BatteryLevel => ReportsVoltage ? (byte)Math.Ceiling(FullBatteryVoltage * 255 / MaxBatteryVoltage) : (byte)200;

        protected override bool Answer(byte[] data, List<byte[]> replies)
        {
            var command = data[0];
            if (command == Consts.LOCK_COMMAND_SIGNINEXTENDED)
            {
                ExtendedSignIn(data, replies);
            }
            else if (SignedIn && command == Consts.LOCK_COMMAND_OPEN_EXTENDED)
            {
                Open();
                replies.Add(UnlockedExtended());
            }
            else if (SignedIn && command == Consts.LOCK_COMMAND_SET_CUSTOMDATA && data.Length > 1)
            {
                SetCustomData(data[1]);
                replies.Add(new[] { Consts.LOCK_RESULT_SET_CUSTOMDATA });
            }
            else if (SignedIn && command == Consts.LOCK_COMMAND_SET_BLE_ADVERTISING && data.Length == 3)
            {
                var rate = (data[1] << 8) | data[2];
                var valid = rate >= MinAdvertisingRate && rate <= MaxAdvertisingRate;
                AdvertisingRate = valid ? rate : AdvertisingRate;
                replies.Add(new[] { valid ? Consts.LOCK_RESULT_SET_BLE_ADVERTISING_COMPLETE : Consts.LOCK_RESULT_SET_BLE_ADVERTISING_FAILED });
            }
            else if (SignedIn && command == Consts.LOCK_COMMAND_SET_BATTERYUNIT_ADVERTISING && data.Length == 2)
            {
                BatteryUnit = data[1];
                replies.Add(new[] { Consts.LOCK_RESULT_SET_BATTERYUNIT_ADVERTISING });
            }
            else if (SignedIn && command == Consts.LOCK_COMMAND_SET_DEFAULT_LOCKSESSION && data.Length == 3 && firmwareVersion.Gte(Consts.FIRMWARE_ELELOCK2_2_0))
            {
                LockSessionTimeout = (data[1] << 8) | data[2];
                replies.Add(new[] { Consts.LOCK_RESULT_SET_DEFAULT_LOCKSESSION_COMPLETE });
            }
            else
            {
                return base.Answer(data, replies);
            }

            return true;
        }

        protected override void SetDoorOpen(bool open)
        {
            base.SetDoorOpen(open);
            SetDeviceInfo(ManufacturerData());
        }

        protected override void NewRandomNumber()
        {
            base.NewRandomNumber();
            SetDeviceInfo(ManufacturerData());
        }

        /// <summary>
        /// Frame: command, size, flags, user id, hash, time, then the fields the flags ask for in
        /// this order: status request (open), correlation id, grace seconds and mode (secondary key
        /// change), custom data, door index, session timeout (with open). Answers the sign-in, then
        /// the key change and the open it carried.
        /// </summary>
        private void ExtendedSignIn(byte[] data, List<byte[]> replies)
        {
            var flags = data.Length > 2 ? data[2] : (byte)0;
            var open = HasFlag(flags, Consts.EXTENDED_SIGNIN_FLAG_OPENDOOR);
            var size = ExtendedSignInSize
                       + (open ? 1 : 0)
                       + (HasFlag(flags, Consts.EXTENDED_SIGNIN_FLAG_SETCORRELATIONID) ? 4 : 0)
                       + (HasFlag(flags, Consts.EXTENDED_SIGNIN_FLAG_REMOVESECONDARYKEY) ? 5 : 0)
                       + (HasFlag(flags, Consts.EXTENDED_SIGNIN_FLAG_SETCUSTOMDATA) ? 1 : 0)
                       + (HasFlag(flags, Consts.EXTENDED_SIGNIN_FLAG_MLOCKDOORINDEX) ? 1 : 0)
                       + (HasFlag(flags, Consts.EXTENDED_SIGNIN_FLAG_LOCKSESSION_TIMEOUT) ? 2 : 0);
            if (data.Length != size || data[1] != size)
            {
                replies.Add(new[] { Consts.LOCK_RESULT_SIGNIN_FAIL });
                return;
            }

            var reader = new ByteArrayReader(data.Skip(3).ToArray());
            var userId = reader.ReadInt();
            var hash = Enumerable.Range(0, 16).Select(x => reader.Read()).ToArray();
            reader.ReadInt();
            if (open)
            {
                reader.Read();
            }
            int? correlationId = HasFlag(flags, Consts.EXTENDED_SIGNIN_FLAG_SETCORRELATIONID) ? reader.ReadInt() : (int?)null;
            var modifyKey = HasFlag(flags, Consts.EXTENDED_SIGNIN_FLAG_REMOVESECONDARYKEY);
            var graceSeconds = modifyKey ? reader.ReadInt() : 0;
            var mode = modifyKey ? (ModifySecondaryKeyMode)reader.Read() : ModifySecondaryKeyMode.Remove;
            byte? customData = HasFlag(flags, Consts.EXTENDED_SIGNIN_FLAG_SETCUSTOMDATA) ? reader.Read() : (byte?)null;

            if (!SignIn(userId, hash))
            {
                replies.Add(new[] { Consts.LOCK_RESULT_SIGNIN_FAIL });
                return;
            }

            replies.Add(new[] { Consts.LOCK_RESULT_SIGNIN_OK });
            if (correlationId.HasValue)
            {
                AddLog(LogType.CorrelationIdChanged, correlationId.Value);
            }

            if (customData.HasValue)
            {
                SetCustomData(customData.Value);
            }

            if (modifyKey)
            {
                ModifySessionKey(graceSeconds, mode);
                replies.Add(new[] { Consts.LOCK_RESULT_MODIFY_SECONDARYKEY_COMPLETE });
            }

            if (open)
            {
                Open();
                replies.Add(UnlockedExtended());
            }
        }

        /// <summary>
        /// Result, two battery levels, log id, secondary lock count (none), temperature.
        /// </summary>
        private byte[] UnlockedExtended()
        {
            return ByteArrayBuilder.Create()
                .Append(Consts.LOCK_RESULT_UNLOCKED_EXTENDED)
                .Append(BatteryLevel)
                .Append(BatteryLevel)
                .AppendInt(CurrentLogId)
                .Append(0)
                .Append((byte)Temperature)
                .ToArray();
        }

        private void SetCustomData(byte customData)
        {
            LockCustomData = (byte)(customData & ~Consts.FLAG_LOCK_OPEN);
            SetDeviceInfo(ManufacturerData());
        }

        /// <summary>
        /// Firmware version (3 bytes), status (custom data with the open flag), battery under and
        /// off load, random number (10 bytes), battery unit (1 for voltage).
        /// </summary>
        private byte[] ManufacturerData()
        {
            return ByteArrayBuilder.Create()
                .Append(firmwareVersion.ToArray())
                .Append((byte)(LockCustomData | (IsLockOpen ? Consts.FLAG_LOCK_OPEN : 0)))
                .Append(BatteryLevel)
                .Append(BatteryLevel)
                .Append(RandomNumber)
                .Append(ReportsVoltage ? 1 : 0)
                .ToArray();
        }

        private static bool HasFlag(byte flags, byte flag)
        {
            return (flags & flag) == flag;
        }

        private static Semver FirmwareOf(LockType lockType)
        {
            switch (lockType)
            {
                case LockType.Elelock2:
                    return Consts.FIRMWARE_ELELOCK2;
                case LockType.Elelock3:
                    return Consts.FIRMWARE_ELELOCK3;
                case LockType.Bruce:
                    return Consts.FIRMWARE_BRUCE;
                case LockType.Cam2AppLock:
                    return Consts.FIRMWARE_CAM2APPLOCK;
                case LockType.Hulk:
                    return Consts.FIRMWARE_HULK;
                case LockType.Eleven:
                    return Consts.FIRMWARE_ELEVEN;
                default:
                    throw new ArgumentException($"{lockType} is not a lock of the EleLock2 family", nameof(lockType));
            }
        }
    }
}
