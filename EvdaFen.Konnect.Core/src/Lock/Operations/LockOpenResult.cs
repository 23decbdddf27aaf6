/*
 * Outcome of a lock open. The constructor builds a LockSession from the request's lock id (or -1
 * when it has none), door, correlation id and auto-session flag. Success or Success_Extended marks
 * completion and decodes the lock's reply bytes into battery levels, log id and extra fields,
 * while AddDoorOpenStep timestamps steps against the stopwatch started in the base constructor.
 */
using System.Collections.Generic;
using System.Linq;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Events;
using EvdaFen.Konnect.Core.Lock.Locks;

namespace EvdaFen.Konnect.Core.Lock.Operations {
    public class LockOpenResult : LockOperationResult {
        public List<DoorOpenStep> DoorOpenSteps { get; private set; } = new List<DoorOpenStep>();

        public bool Open => OperationCompleted;

        public BatteryLevels BatteryLevels { get; private set; }

        /// <summary>
        /// Prefers the primary under-load level and falls back to off-load; Battery2Status reverses
        /// that order. For an MLock reply the list holds SecondaryOffLoad and PrimaryOffLoad, so
        /// both properties return the PrimaryOffLoad entry. Both are null before a Success call.
        /// </summary>
        public BatteryLevel Battery1Status => BatteryLevels?.FirstOrDefault(x => x.BatteryLevelType == BatteryLevelType.PrimaryUnderLoad) ?? BatteryLevels?.FirstOrDefault(x => x.BatteryLevelType == BatteryLevelType.PrimaryOffLoad);

        public BatteryLevel Battery2Status => BatteryLevels?.FirstOrDefault(x => x.BatteryLevelType == BatteryLevelType.PrimaryOffLoad) ?? BatteryLevels?.FirstOrDefault(x => x.BatteryLevelType == BatteryLevelType.PrimaryUnderLoad);

        public int Battery1Health { get; private set; }

        public int Battery2Health { get; private set; }

        public int CurrentLogId { get; private set; }

        public LockSession LockSession { get; private set; }

        public short? SecondaryLockCount { get; private set; }

        public short? Temperature { get; private set; }

        public LockKeyChangeResult LockKeyChangeResult { get; set; }

        public LockOpenResult(LockOpenRequest lockOpenRequest) : base(lockOpenRequest) {
            LockSession = new LockSession((Id ?? -1), lockOpenRequest.DoorId, lockOpenRequest.CorrelationId, lockOpenRequest.IsAutoSession);
        }

        public static LockOpenResult Error(LockOpenRequest lockOpenRequest, string errorMessage) {
            // Only ErrorMessage is set; OperationCompleted stays false and TotalTime 0.
            return new LockOpenResult(lockOpenRequest) {ErrorMessage = errorMessage};
        }

        public void AddDoorOpenStep(LockStep lockStep) {
            // Elapsed milliseconds since this result was constructed.
            DoorOpenSteps.Add(new DoorOpenStep(lockStep, stopwatch.ElapsedMilliseconds));
        }

        public void Success(byte[] data, bool isBatteryLevelVoltage, bool isMLock) {
            Success();

            AddDoorOpenStep(LockStep.OpenDoor);

            var batteryLevelType = isMLock ? BatteryLevelType.SecondaryOffLoad : BatteryLevelType.PrimaryUnderLoad;

            // Byte 1 is the first level, typed secondary off-load for an MLock and primary
            // under-load otherwise; byte 2 is primary off-load. Index 8 is read, so data needs at
            // least nine bytes.
            BatteryLevels = new BatteryLevels(new List<BatteryLevel> {
                new BatteryLevel(batteryLevelType, data[1], isBatteryLevelVoltage),
                new BatteryLevel(BatteryLevelType.PrimaryOffLoad, data[2], isBatteryLevelVoltage)
            });

            this.CurrentLogId = LockUtils.GetInt(data, 3);

            Battery1Health = data[7];
            Battery2Health = data[8];
        }

        public void Success_Extended(byte[] data, bool isBatteryLevelVoltage, bool isMLock) {
            Success();

            AddDoorOpenStep(LockStep.OpenDoor);

            var batteryLevelType = isMLock ? BatteryLevelType.SecondaryOffLoad : BatteryLevelType.PrimaryUnderLoad;
            var batteryLevels = new List<BatteryLevel> {
                new BatteryLevel(batteryLevelType, data[1], isBatteryLevelVoltage),
                new BatteryLevel(BatteryLevelType.PrimaryOffLoad, data[2], isBatteryLevelVoltage)
            };
            BatteryLevels = new BatteryLevels(batteryLevels);

            CurrentLogId = LockUtils.GetInt(data, 3);
            SecondaryLockCount = data[7];
            // Byte 8 is read as a signed byte, e.g. 0xF6 becomes -10; this layout sets no battery
            // health values.
            Temperature = (short)(sbyte)data[8];
        }

        /// <summary>
        /// With resetLockOpen false only the message changes; OperationCompleted and TotalTime keep
        /// their values.
        /// </summary>
        public void Failed(string errorMessage, bool  resetLockOpen = true)
        {
            ErrorMessage = errorMessage;
            if (resetLockOpen)
            {
                base.Failed(errorMessage);
            }
        }
    }
}
