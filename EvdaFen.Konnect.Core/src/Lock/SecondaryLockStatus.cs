/*
 * Decodes the status of secondary locks from raw bytes. SecondaryLockStatus accepts a 6-byte or a
 * 13-byte record and extracts the lock id, open state and battery readings, plus the firmware
 * version and lock type in the longer form. SecondaryLockStatusResult groups such entries under
 * one Id.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Locks;

using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock {
public class SecondaryLockStatusResult {
    public int Id { get; set; }

    public List<SecondaryLockStatus> SecondaryLockStatuses { get; private set; } = new List<SecondaryLockStatus>();
  }

  public class SecondaryLockStatus {
    public int LockId { get; }

    public Semver FirmwareVersion { get; } = new Semver(0, 0, 0);

    public bool IsOpen { get; }

    public BatteryLevels BatteryLevels { get; private set; }

    public LockType LockType { get; }

    public SecondaryLockStatus(byte[] data, bool isBatteryLevelVoltage = false) {
      var batteryLevels = new List<BatteryLevel>();

      // Short form: the id is at offset 0, byte 4 equal to 1 means open, and byte 5 is a single
      // under-load battery reading. The firmware stays 0.0.0 and the lock type keeps its default.
      if (data.Length == 6) {
        this.LockId = LockUtils.GetInt(data, 0);
        this.IsOpen = data[4] == 1;
        batteryLevels.Add(new BatteryLevel(BatteryLevelType.SecondaryUnderLoad, data[5], false));
      } else if (data.Length == 13) {
        this.LockId = LockUtils.GetInt(data, 3);
        this.FirmwareVersion = new Semver(data.Skip(7).Take(3).ToArray());
        this.LockType = LockTypeFactory.Build(this.FirmwareVersion, null);
        this.IsOpen = data[10] == 1;
        // Readings count as voltage only when the caller asks for it and the firmware is at least
        // ELELOCK2_1_0.
        isBatteryLevelVoltage = isBatteryLevelVoltage && this.FirmwareVersion.Gte(Consts.FIRMWARE_ELELOCK2_1_0);
        batteryLevels.Add(new BatteryLevel(BatteryLevelType.SecondaryUnderLoad, data[11], isBatteryLevelVoltage));
        batteryLevels.Add(new BatteryLevel(BatteryLevelType.SecondaryOffLoad, data[12], isBatteryLevelVoltage));
      }

      this.BatteryLevels = new BatteryLevels(batteryLevels);
    }

    /// <summary>
    /// Null when there is no under-load reading, as for a record of unrecognised length.
    /// </summary>
    public BatteryLevel BatteryStatus => this.BatteryLevels?.FirstOrDefault(x => x.BatteryLevelType == BatteryLevelType.SecondaryUnderLoad);

    public BatteryLevel BatteryStatusOffLoad => this.BatteryLevels?.FirstOrDefault(x => x.BatteryLevelType == BatteryLevelType.SecondaryOffLoad);
  }
}
