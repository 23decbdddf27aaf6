using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Testing.Locks
{
    /// <summary>
    /// A simulated lock: the BLE device that TestBleAdapter hands to the lock classes. It answers
    /// what they write with the notifications they parse (the codes of Consts): a random number,
    /// a sign-in checked against the HMAC of that number made with the master key or an active
    /// secondary key, open (the door closing by itself CloseAfter seconds later), status, key
    /// change, secondary keys, logs and reboot. A command that needs a sign-in is not answered
    /// before one, except an open, which is refused.
    /// </summary>
    public abstract class TestAppLock : BleDeviceBase, IBleDevice
    {
        private static readonly string TAG = typeof(TestAppLock).Name;

        /// <summary>
        /// Milliseconds a connection takes to come up.
        /// </summary>
        private const int ConnectDelay = 50;

        /// <summary>
        /// Milliseconds between a reboot command and the reboot, which leaves the lock class time to
        /// drop the link, and how long the lock is then off air.
        /// </summary>
        private const int RebootDelay = 100;
        private const int RebootDuration = 1000;

        private const int Rssi = -60;
        private const int MaxSecondaryKeys = 8;
        private const byte BatteryHealth = 100;

        protected readonly object sync = new object();
        protected readonly TestAppLockDeviceSettings settings;

        private readonly string name;
        private readonly string address;
        private readonly List<LogEntry> logs = new List<LogEntry>();
        private readonly Dictionary<int, int> keyChanges = new Dictionary<int, int>();
        private int opens;
        private bool randomNumberSent;
        private int? sessionUserId;
        private int sessionSlot;
        private int? graceSlot;

        protected TestAppLock(ILog logger, IBleAdapter bleAdapter, string name, TestAppLockDeviceSettings settings)
            : base(bleAdapter, logger, null)
        {
            this.name = name;
            this.settings = settings;
            Id = int.Parse(name, NumberStyles.HexNumber);
            // Lock addresses carry one of the prefixes that lock scans filter on.
            address = Id <= 0xFFFFFF
                ? "00:A0:00:" + string.Join(":", LockUtils.GetBytes(Id).Skip(1).Select(x => x.ToString("X2")))
                : "00:B0:" + string.Join(":", LockUtils.GetBytes(Id).Select(x => x.ToString("X2")));
            IsLockOpen = settings.InitiallyOpen;
            RandomNumber = CreateRandomNumber();
            SetDeviceInfo(new byte[0]);
        }

        public int Id { get; }

        public bool IsLockOpen { get; private set; }

        /// <summary>
        /// An offline lock neither advertises nor connects.
        /// </summary>
        public bool BleOnline { get; set; } = true;

        public TestBleDeviceSettings TestBleDeviceSettings => settings;

        /// <summary>
        /// The number the next sign-in hash must be made from.
        /// </summary>
        protected byte[] RandomNumber { get; private set; }

        protected bool SignedIn => sessionUserId.HasValue;

        /// <summary>
        /// The id of the newest log entry.
        /// </summary>
        protected int CurrentLogId => logs.Count;

        /// <summary>
        /// Battery level as this lock reports it, full.
        /// </summary>
        protected virtual byte BatteryLevel => 100;

        /// <summary>
        /// The advert: name, address and manufacturer data.
        /// </summary>
        protected void SetDeviceInfo(byte[] manufacturerData)
        {
            DeviceInfo = new DeviceInfo(address, name, manufacturerData, Rssi);
        }

        public override bool IsConnected()
        {
            return DeviceState == BleDeviceState.Ready;
        }

        /// <summary>
        /// An online lock is ready shortly after; an offline one lets the connection time out.
        /// </summary>
        public override void Connect(IBleDeviceStateChangedCallback bleDeviceStateChangedCallback, int timeout, int mtuSize)
        {
            base.Connect(bleDeviceStateChangedCallback, timeout, mtuSize);
            Task.ScheduleTask(() =>
            {
                if (DeviceState == BleDeviceState.Connecting && BleOnline)
                {
                    SetDeviceState(BleDeviceState.Ready);
                }
            }, ConnectDelay);
        }

        public override void CancelConnectionAttempt()
        {
            SetDeviceState(BleDeviceState.Disconnected, "ConnectionTimeout");
        }

        public override void Disconnect(bool expected = true)
        {
            if (DeviceState == BleDeviceState.Disconnected)
            {
                connectionTimer.Stop();
                return;
            }

            base.Disconnect(expected);
            lock (sync)
            {
                sessionUserId = null;
                graceSlot = null;
                randomNumberSent = false;
            }
            SetDeviceState(BleDeviceState.Disconnected);
        }

        public override void RegisterNotify(string serviceUuid, string characteristicUuid)
        {
            base.RegisterNotify(serviceUuid, characteristicUuid);
            bleDeviceStateChangedCallback?.OnNotificationEnabled(serviceUuid, characteristicUuid);
        }

        public void RegisterNotify()
        {
            RegisterNotify(Consts.DefaultServiceUuid, Consts.DefaultCharacteristicNotifyUuid);
        }

        public void Write(byte[] data, string characteristicUuid)
        {
            Write(data, Consts.DefaultServiceUuid, characteristicUuid);
        }

        /// <summary>
        /// The answers come back as notifications on the characteristic written, in order, while
        /// the link stays up.
        /// </summary>
        public override void Write(byte[] data, string serviceUuid, string characteristicUuid)
        {
            base.Write(data, serviceUuid, characteristicUuid);
            var replies = new List<byte[]>();
            lock (sync)
            {
                if (!IsConnected() || data == null || data.Length == 0)
                {
                    return;
                }

                if (!Answer(data, replies))
                {
                    logger.Warn(TAG, $"Lock {Id} does not answer [{data.ToCsv()}]");
                }
            }

            foreach (var reply in replies)
            {
                if (!IsConnected())
                {
                    break;
                }

                logger.Debug(TAG, $"Notify = [{reply.ToCsv()}]");
                bleDeviceStateChangedCallback?.OnNotification(serviceUuid, characteristicUuid, reply);
            }
        }

        /// <summary>
        /// Adds the answers to one command; false when the lock does not answer it. The plain
        /// sign-in (user id and hash, no command byte) is known by following a random number
        /// request.
        /// </summary>
        protected virtual bool Answer(byte[] data, List<byte[]> replies)
        {
            var command = data[0];
            if (randomNumberSent && !SignedIn && data.Length == 20)
            {
                var signedIn = SignIn(LockUtils.GetInt(data, 0), data.Skip(4).ToArray());
                replies.Add(new[] { signedIn ? Consts.LOCK_RESULT_SIGNIN_OK : Consts.LOCK_RESULT_SIGNIN_FAIL });
            }
            else if (command == Consts.LOCK_COMMAND_GETRANDOMNUMBER)
            {
                NewRandomNumber();
                randomNumberSent = true;
                replies.Add(ByteArrayBuilder.Create()
                    .Append(Consts.LOCK_RESULT_GETRANDOMNUMBER)
                    .Append(RandomNumber.Length)
                    .Append(RandomNumber)
                    .ToArray());
            }
            else if (!SignedIn)
            {
                if (command != Consts.LOCK_COMMAND_OPEN && command != Consts.LOCK_COMMAND_OPEN_EXTENDED)
                {
                    return false;
                }

                replies.Add(new byte[] { Consts.LOCK_RESULT_UNLOCK_FAILED, 1 });
            }
            else if (command == Consts.LOCK_COMMAND_OPEN)
            {
                Open();
                replies.Add(ByteArrayBuilder.Create()
                    .Append(Consts.LOCK_RESULT_UNLOCKED)
                    .Append(BatteryLevel)
                    .Append(BatteryLevel)
                    .AppendInt(CurrentLogId)
                    .Append(BatteryHealth)
                    .Append(BatteryHealth)
                    .ToArray());
            }
            else if (command == Consts.LOCK_COMMAND_GETSTATUS)
            {
                replies.Add(new[] { IsLockOpen ? Consts.LOCK_RESULT_STATUS_OPEN : Consts.LOCK_RESULT_LOCKED });
            }
            else if (command == Consts.LOCK_COMMAND_CHANGEKEY)
            {
                var newKey = DecryptKey(data.Skip(1).ToArray());
                if (newKey != null)
                {
                    settings.Key = newKey;
                }
                replies.Add(new[] { newKey != null ? Consts.LOCK_RESULT_CHANGEKEY : Consts.LOCK_RESULT_CHANGEKEY_FAILED });
            }
            else if (command == Consts.LOCK_COMMAND_ADD_SECONDARYKEY)
            {
                replies.Add(AddSecondaryKey(data));
            }
            else if (command == Consts.LOCK_COMMAND_MODIFY_SECONDARYKEY)
            {
                replies.Add(ModifySecondaryKey(data));
            }
            else if (command == Consts.LOCK_COMMAND_GET_LOGS || command == Consts.LOCK_COMMAND_GET_LOGS_TIMED)
            {
                AnswerLogs(data, replies);
            }
            else if (command == Consts.LOCK_COMMAND_REBOOT)
            {
                // Not answered: the lock class drops the link and the lock restarts.
                AddLog(LogType.RebootRequest, sessionUserId.Value);
                Task.ScheduleTask(Reboot, RebootDelay);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the hash against the master key and the active secondary keys. Each random number
        /// serves one sign-in, right or wrong.
        /// </summary>
        protected bool SignIn(int userId, byte[] hash)
        {
            var keys = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(0, settings.Key) };
            keys.AddRange(settings.SecondaryKeys.Where(x => x.Value.Active).Select(x => new KeyValuePair<int, string>(x.Key, x.Value.Key)));
            var match = keys.Where(x => !string.IsNullOrWhiteSpace(x.Value) && CreateHash(x.Value).SequenceEqual(hash)).ToList();
            NewRandomNumber();

            if (!match.Any())
            {
                logger.Debug(TAG, $"Lock {Id}: sign-in refused");
                AddLog(LogType.IncorrectAuthCode, userId);
                return false;
            }

            sessionUserId = userId;
            sessionSlot = match.First().Key;
            logger.Debug(TAG, $"Lock {Id}: signed in with {(sessionSlot == 0 ? "the master key" : $"secondary key {sessionSlot}")}");
            return true;
        }

        /// <summary>
        /// The door opens and, unless CloseAfter is 0, closes by itself that many seconds later
        /// (counted from the last open).
        /// </summary>
        protected void Open()
        {
            SetDoorOpen(true);
            var open = ++opens;
            if (settings.CloseAfter > 0)
            {
                Task.ScheduleTask(() =>
                {
                    lock (sync)
                    {
                        if (open == opens)
                        {
                            SetDoorOpen(false);
                        }
                    }
                }, settings.CloseAfter * 1000);
            }
        }

        protected virtual void SetDoorOpen(bool open)
        {
            IsLockOpen = open;
            AddLog(open ? LogType.DoorOpen : LogType.DoorClose, open ? sessionUserId.GetValueOrDefault() : 0);
            logger.Debug(TAG, $"Lock {Id}: door {(open ? "open" : "closed")}");
        }

        protected virtual void NewRandomNumber()
        {
            RandomNumber = CreateRandomNumber();
        }

        protected void AddLog(LogType logType, int value)
        {
            logs.Add(new LogEntry(logType, value, (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds()));
        }

        /// <summary>
        /// The key used to sign in changes to mode after the grace period. Until then, changes to
        /// all keys in this session leave it out.
        /// </summary>
        protected void ModifySessionKey(int graceSeconds, ModifySecondaryKeyMode mode)
        {
            if (sessionSlot != 0)
            {
                graceSlot = sessionSlot;
                ChangeSecondaryKey(sessionSlot, mode, graceSeconds);
            }
        }

        /// <summary>
        /// Frame: command, encrypted key, slot (0 takes the first free one). Answers the slot used.
        /// </summary>
        private byte[] AddSecondaryKey(byte[] data)
        {
            var key = DecryptKey(data.Skip(1).Take(data.Length - 2).ToArray());
            int slot = data[data.Length - 1];
            if (slot == 0)
            {
                slot = Enumerable.Range(1, MaxSecondaryKeys).FirstOrDefault(x => !settings.SecondaryKeys.ContainsKey(x));
            }

            if (key == null || slot < 1 || slot > MaxSecondaryKeys)
            {
                return new[] { Consts.LOCK_RESULT_ADD_SECONDARYKEY_FAILED };
            }

            BumpKeyChange(slot);
            settings.SecondaryKeys[slot] = new SecondaryKey(key, true);
            return new[] { Consts.LOCK_RESULT_ADD_SECONDARYKEY_COMPLETE, (byte)slot };
        }

        /// <summary>
        /// Frame: command, slot (0 for all), grace seconds, mode.
        /// </summary>
        private byte[] ModifySecondaryKey(byte[] data)
        {
            int slot = data.Length == 7 ? data[1] : -1;
            if (slot < 0 || (slot != 0 && !settings.SecondaryKeys.ContainsKey(slot)))
            {
                return new[] { Consts.LOCK_RESULT_MODIFY_SECONDARYKEY_FAILED };
            }

            var graceSeconds = LockUtils.GetInt(data, 2);
            var mode = (ModifySecondaryKeyMode)data[6];
            var slots = slot != 0
                ? new List<int> { slot }
                : settings.SecondaryKeys.Keys.Where(x => x != graceSlot || mode == ModifySecondaryKeyMode.Activate).ToList();
            foreach (var s in slots)
            {
                ChangeSecondaryKey(s, mode, graceSeconds);
            }

            return new[] { Consts.LOCK_RESULT_MODIFY_SECONDARYKEY_COMPLETE };
        }

        /// <summary>
        /// A later change of the slot cancels one still waiting for its grace period.
        /// </summary>
        private void ChangeSecondaryKey(int slot, ModifySecondaryKeyMode mode, int graceSeconds)
        {
            var change = BumpKeyChange(slot);
            if (graceSeconds <= 0)
            {
                ApplyKeyChange(slot, mode);
                return;
            }

            Task.ScheduleTask(() =>
            {
                lock (sync)
                {
                    if (keyChanges[slot] == change)
                    {
                        ApplyKeyChange(slot, mode);
                    }
                }
            }, (int)Math.Min(graceSeconds * 1000L, int.MaxValue));
        }

        private int BumpKeyChange(int slot)
        {
            keyChanges[slot] = keyChanges.TryGetValue(slot, out var change) ? change + 1 : 1;
            return keyChanges[slot];
        }

        /// <summary>
        /// A key that has been read stops signing in, as a deactivated one.
        /// </summary>
        private void ApplyKeyChange(int slot, ModifySecondaryKeyMode mode)
        {
            if (!settings.SecondaryKeys.TryGetValue(slot, out var secondaryKey))
            {
                return;
            }

            if (mode == ModifySecondaryKeyMode.Remove)
            {
                settings.SecondaryKeys.Remove(slot);
            }
            else
            {
                secondaryKey.Active = mode == ModifySecondaryKeyMode.Activate;
            }
            logger.Debug(TAG, $"Lock {Id}: secondary key {slot} {mode}");
        }

        /// <summary>
        /// Frame: command, id of the last entry known, count. Answers the entries after it, then
        /// the end of the logs.
        /// </summary>
        private void AnswerLogs(byte[] data, List<byte[]> replies)
        {
            if (data.Length != 7)
            {
                replies.Add(new[] { Consts.LOCK_RESULT_GET_LOGS_ERROR });
                return;
            }

            var timed = data[0] == Consts.LOCK_COMMAND_GET_LOGS_TIMED;
            var first = Math.Max(0, LockUtils.GetInt(data, 1));
            var count = (data[5] << 8) | data[6];
            for (var logId = first + 1; logId <= Math.Min(first + count, logs.Count); logId++)
            {
                var entry = logs[logId - 1];
                var reply = ByteArrayBuilder.Create()
                    .Append(timed ? Consts.LOCK_RESULT_GET_LOGS_TIMED : Consts.LOCK_RESULT_GET_LOGS)
                    .Append((int)entry.LogType)
                    .AppendInt(logId)
                    .AppendInt(entry.Value);
                if (timed)
                {
                    reply.AppendInt(entry.UnixTime);
                }
                replies.Add(reply.ToArray());
            }

            replies.Add(new[] { Consts.LOCK_RESULT_GET_LOGS_COMPLETE });
        }

        private void Reboot()
        {
            if (IsConnected())
            {
                Disconnect(false);
            }

            logger.Debug(TAG, $"Lock {Id}: rebooting");
            BleOnline = false;
            lock (sync)
            {
                NewRandomNumber();
            }
            Task.ScheduleTask(() => BleOnline = true, RebootDuration);
        }

        /// <summary>
        /// The sign-in hash: HMAC-SHA1 of the random number with the key, its first 16 bytes.
        /// </summary>
        private byte[] CreateHash(string key)
        {
            using (var hmac = new HMACSHA1(LockUtils.GetBytes(key)))
            {
                return hmac.ComputeHash(RandomNumber).Take(16).ToArray();
            }
        }

        /// <summary>
        /// A key sent to the lock is AES-128 (ECB, one block, no padding) under the encryption key.
        /// Null when the lock has no encryption key or the data is not one block.
        /// </summary>
        private string DecryptKey(byte[] encrypted)
        {
            if (string.IsNullOrWhiteSpace(settings.EncryptionKey) || encrypted.Length != 16)
            {
                return null;
            }

            using (var aes = Aes.Create())
            {
                aes.Key = LockUtils.GetBytes(settings.EncryptionKey);
                return LockUtils.AsHexString(aes.DecryptEcb(encrypted, PaddingMode.None));
            }
        }

        private static byte[] CreateRandomNumber()
        {
            return RandomNumberGenerator.GetBytes(10);
        }

        private class LogEntry
        {
            public LogEntry(LogType logType, int value, int unixTime)
            {
                LogType = logType;
                Value = value;
                UnixTime = unixTime;
            }

            public LogType LogType { get; }

            /// <summary>
            /// The user id, or the correlation id for a CorrelationIdChanged entry.
            /// </summary>
            public int Value { get; }

            public int UnixTime { get; }
        }
    }
}
