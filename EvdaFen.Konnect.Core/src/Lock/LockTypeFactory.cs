using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Locks;


namespace EvdaFen.Konnect.Core.Lock {
  public static class LockTypeFactory {
    /// <summary>
    /// Order matters: a zero or missing version means Unknown, major 11 is Eleven, other versions
    /// at or above the MLock firmware are tested before the major-version matches, and anything
    /// below the Elelock firmware falls through to Peacock.
    /// </summary>
    public static LockType Build(Semver firmwareVersion, byte[] manufacturerData) {
      if (firmwareVersion.GetSortableVersion().GetValueOrDefault() == 0) {
        return LockType.Unknown;
      } else if (firmwareVersion.Major == Consts.FIRMWARE_ELEVEN.Major) {
        // Raw MLock majors are nibble-packed (10.x advertises 0xA0 + x), so 11 is never an MLock.
        return LockType.Eleven;
      } else if (firmwareVersion.Gte(Consts.FIRMWARE_MLOCK)) {
        // MLock types need at least 20 bytes of manufacturer data. A null array throws here, so
        // callers that pass null must not reach this branch.
        if (manufacturerData.Length < 20) {
          return LockType.Unknown;
        }

        // For MLock firmware the mode is encoded in the patch number of the version, not the
        // manufacturer data.
        var mLockConfig = new MLockConfig((byte)firmwareVersion.Patch);
        switch (mLockConfig.Mode) {
          case MLockMode.Mode1:
            return LockType.MLockMode1;
          case MLockMode.Mode2:
            return LockType.MLockMode2;
          case MLockMode.Mode3:
            return LockType.MLockMode3;
          case MLockMode.Mode4:
            return LockType.MLockMode4;
          case MLockMode.Mode5:
            return LockType.MLockMode5;
          case MLockMode.Mode6:
            return LockType.MLockMode6;
          default:
            return LockType.Unknown;
        }
      } else if (firmwareVersion.Major == Consts.FIRMWARE_HULK.Major) {
        return LockType.Hulk;
      } else if (firmwareVersion.Major == Consts.FIRMWARE_CAM2APPLOCK.Major) {
        return LockType.Cam2AppLock;
      } else if (firmwareVersion.Major == Consts.FIRMWARE_BRUCE.Major) {
        return LockType.Bruce;
      } else if (firmwareVersion.Major == Consts.FIRMWARE_ELELOCK3.Major) {
        return LockType.Elelock3;
      } else if (firmwareVersion.Major == Consts.FIRMWARE_ELELOCK2.Major) {
        return LockType.Elelock2;
      } else if (firmwareVersion.Major == Consts.FIRMWARE_ELELOCK1.Major) {
        return LockType.Elelock1;
      } else if (firmwareVersion.Gte(Consts.FIRMWARE_ELELOCK)) {
        return LockType.Elelock;
      } else {
        return LockType.Peacock;
      }
    }
  }
}
