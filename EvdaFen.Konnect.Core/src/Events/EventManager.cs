using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Storage;
using Newtonsoft.Json.Linq;

namespace EvdaFen.Konnect.Core.Events
{
    /// <summary>
    /// One recorded lock event. Data holds the fields particular to the event type.
    /// </summary>
    internal class LockEvent
    {
        public Guid Id { get; set; } = Guid.NewGuid();

        public EventType EventType { get; set; }

        public int LockId { get; set; }

        public int? DoorId { get; set; }

        public int UserId { get; set; }

        public DateTimeOffset Timestamp { get; set; } = DateTimeOffset.UtcNow;

        public JObject Data { get; set; } = new JObject();
    }

    /// <summary>
    /// Journal of what happened at the locks (unlocked, locked, logs, status, key changes,
    /// connection failures), kept in storage so that it outlives the app until it is sent on.
    /// Every event carries the user id last set with SetUserId. Status events of other locks are
    /// held back as pending and join the journal with the next door-unlocked event.
    /// </summary>
    public class EventManager
    {
        private const string EventsFileName = "konnect_events.json";

        private readonly IStorage storage;
        private readonly object sync = new object();
        private readonly List<LockEvent> pendingEvents = new List<LockEvent>();
        private List<LockEvent> events;
        private int userId;

        public EventManager(IStorage storage)
        {
            this.storage = storage;
        }

        public void SetUserId(int userId)
        {
            this.userId = userId;
        }

        public void AddDoorUnlockedEvent(int lockId, int? doorId, LockOpenResult lockOpenResult, string firmwareVersion, int rssi, short? temperature = null)
        {
            var data = new JObject
            {
                ["FirmwareVersion"] = firmwareVersion,
                ["Rssi"] = rssi,
                ["CorrelationId"] = lockOpenResult?.LockSession?.CorrelationId,
                ["CurrentLogId"] = lockOpenResult?.CurrentLogId,
                ["TotalTime"] = lockOpenResult?.TotalTime,
                ["Battery1"] = lockOpenResult?.Battery1Status?.Percentage,
                ["Battery2"] = lockOpenResult?.Battery2Status?.Percentage,
                ["Temperature"] = temperature
            };

            lock (sync)
            {
                Add(EventType.DoorUnlocked, lockId, doorId, data);
                // Status events queued for other locks go out with this open.
                Load().AddRange(pendingEvents);
                pendingEvents.Clear();
                Save();
            }
        }

        /// <summary>
        /// A reason is given when the close is assumed rather than reported by the lock.
        /// </summary>
        public void AddDoorLockedEvent(int lockId, int? doorId, string reason)
        {
            AddAndSave(EventType.DoorLocked, lockId, doorId, new JObject { ["Reason"] = reason });
        }

        public void AddDoorConnectFailureEvent(int lockId, int? doorId, string message, string[] bleErrors)
        {
            AddAndSave(EventType.DoorConnectFail, lockId, doorId, new JObject
            {
                ["Message"] = message,
                ["BleErrors"] = new JArray(bleErrors ?? new string[0])
            });
        }

        public void AddLockLogs(int lockId, int? doorId, string[] rawLogs)
        {
            AddAndSave(EventType.LogsRetrieved, lockId, doorId, new JObject { ["Logs"] = new JArray(rawLogs ?? new string[0]) });
        }

        public void AddSecondaryLockStatus(int lockId, int secondaryLockId, int? doorId, BatteryLevels batteryLevels, string firmwareVersion, int totalTime)
        {
            var data = StatusData(batteryLevels, firmwareVersion);
            data["SecondaryLockId"] = secondaryLockId;
            data["TotalTime"] = totalTime;
            AddAndSave(EventType.StatusUpdate, lockId, doorId, data);
        }

        /// <summary>
        /// Queues a status event for a lock other than the one being opened. clearPending starts a
        /// new batch, dropping status events still queued from an earlier open.
        /// </summary>
        public void AddPendingLockStatusEvent(int lockId, BatteryLevels batteryLevels, string firmwareVersion, int rssi, bool clearPending)
        {
            var data = StatusData(batteryLevels, firmwareVersion);
            data["Rssi"] = rssi;
            lock (sync)
            {
                if (clearPending)
                {
                    pendingEvents.Clear();
                }
                pendingEvents.Add(Create(EventType.StatusUpdate, lockId, null, data));
            }
        }

        public void AddAccessKeyChangeInitiatedEvent(int lockId)
        {
            AddAndSave(EventType.AccessCodeChangeInitiated, lockId, null, new JObject());
        }

        /// <summary>
        /// previousKey is the key the lock held before the change.
        /// </summary>
        public void AddAccessKeyChangedEvent(int lockId, string previousKey)
        {
            AddAndSave(EventType.AccessCodeChanged, lockId, null, new JObject { ["PreviousKey"] = previousKey });
        }

        public void AddAccessKeyChangeFailedEvent(int lockId)
        {
            AddAndSave(EventType.AccessCodeChangeFailedChecksum, lockId, null, new JObject());
        }

        /// <summary>
        /// The journal, oldest first, as JSON to send on; each event keeps its Id so that it can
        /// be removed once sent.
        /// </summary>
        public JArray GetEvents()
        {
            lock (sync)
            {
                return JArray.FromObject(Load());
            }
        }

        /// <summary>
        /// Forgets the events with these ids, once they have been sent on.
        /// </summary>
        public void RemoveEvents(IEnumerable<Guid> ids)
        {
            lock (sync)
            {
                var sent = new HashSet<Guid>(ids);
                Load().RemoveAll(x => sent.Contains(x.Id));
                Save();
            }
        }

        private static JObject StatusData(BatteryLevels batteryLevels, string firmwareVersion)
        {
            return new JObject
            {
                ["FirmwareVersion"] = firmwareVersion,
                ["BatteryLevels"] = new JArray((batteryLevels ?? Enumerable.Empty<BatteryLevel>())
                    .Select(x => new JObject { ["Type"] = x.BatteryLevelType.ToString(), ["Percentage"] = x.Percentage }))
            };
        }

        private void AddAndSave(EventType eventType, int lockId, int? doorId, JObject data)
        {
            lock (sync)
            {
                Add(eventType, lockId, doorId, data);
                Save();
            }
        }

        private void Add(EventType eventType, int lockId, int? doorId, JObject data)
        {
            Load().Add(Create(eventType, lockId, doorId, data));
        }

        private LockEvent Create(EventType eventType, int lockId, int? doorId, JObject data)
        {
            return new LockEvent
            {
                EventType = eventType,
                LockId = lockId,
                DoorId = doorId,
                UserId = userId,
                Data = data
            };
        }

        private List<LockEvent> Load()
        {
            return events ?? (events = storage?.LoadObject<List<LockEvent>>(EventsFileName) ?? new List<LockEvent>());
        }

        private void Save()
        {
            storage?.SaveObject(EventsFileName, events);
        }
    }
}
