/*
 * Builds a lock's description from a BLE advertisement. Init stores the device info, derives Name
 * and a hex Id, then reads the firmware version and lock type from the manufacturer data. A switch
 * on the type sets limits and assembles the capability list. For the Elelock2-to-Eleven group,
 * SetExtendedInfo then decodes the status byte and two battery bytes. The capability array is
 * replaced at the end of Init, and OTAFirmwareType reads the LockType and IsMLock2 values that
 * Init leaves behind.
 */
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace EvdaFen.Konnect.Core.Lock
{
    public class LockInfo
    {
        public virtual bool IsMLock => false;
        public bool IsMLock2 { get; private set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public DeviceInfo DeviceInfo { get; set; }
        public LockType LockType { get; set; }
        public bool IsOnDemandLock { get; set; }
        public Semver FirmwareVersion { get; set; }
        /// <summary>
        /// Reads DeviceInfo.Name, so DeviceInfo must be assigned before this is used.
        /// </summary>
        public bool IsBootloaderMode => DeviceInfo.Name == Consts.BOOTLOADER_LOCK_NAME;
        /// <summary>
        /// Starts as an empty array, so callers can search the capabilities before Init runs.
        /// </summary>
        public LockCapabilities[] LockCapabilities { get; set; } = new LockCapabilities[0];
        public bool? LockOpen { get; set; }
        public BatteryLevels BatteryLevels { get; set; }
        /// <summary>
        /// Null when BatteryLevels is unset or holds no reading of the requested type;
        /// BatteryOffLoad below behaves the same way.
        /// </summary>
        public BatteryLevel BatteryUnderLoad => BatteryLevels?.FirstOrDefault(x => x.BatteryLevelType == BatteryLevelType.PrimaryUnderLoad);
        public BatteryLevel BatteryOffLoad => BatteryLevels?.FirstOrDefault(x => x.BatteryLevelType == BatteryLevelType.PrimaryOffLoad);
        public byte[] CustomData { get; set; }
        public int CustomDataMax { get; set; }
        public int MaxSecondaryKeys { get; set; }

        public LockInfo()
        {
        }

        public LockInfo(DeviceInfo deviceInfo)
        {
            Init(deviceInfo);
        }

        public void Init(DeviceInfo deviceInfo)
        {
            // Must be assigned first, because SetLockNameAndId reads IsBootloaderMode and the
            // address through it.
            DeviceInfo = deviceInfo;
            // When the name is not hex, Init stops here and leaves LockType, FirmwareVersion, Id
            // and LockCapabilities as they were.
            if (!SetLockNameAndId(DeviceInfo.Name))
            {
                return;
            }

            // In bootloader mode the manufacturer data is not parsed as a version; a fixed
            // constant is used instead.
            FirmwareVersion = IsBootloaderMode ? Consts.FIRMWARE_ELELOCK1 : new Semver(deviceInfo.ManufacturerData);
            LockType = LockTypeFactory.Build(FirmwareVersion, deviceInfo.ManufacturerData);
            var capabilites = new List<LockCapabilities>();
            switch (LockType)
            {
                case LockType.Elelock1:
                    capabilites.Add(Locks.Capabilities.LockCapabilities.OTABootLoader);
                    break;
                case LockType.Elelock2:
                case LockType.Elelock3:
                case LockType.Bruce:
                case LockType.Cam2AppLock:
                case LockType.Hulk:
                case LockType.Eleven:
                    // Bytes 3 to 5, and optionally byte 16, are read later. Advertisements under
                    // 15 bytes are therefore marked Unknown and end with no capabilities.
                    if (DeviceInfo.ManufacturerData.Length < 15)
                    {
                        LockType = LockType.Unknown;
                    }
                    else
                    {
                        IsOnDemandLock = LockType == LockType.Bruce || LockType == LockType.Hulk;
                        CustomDataMax = 1;
                        MaxSecondaryKeys = 8;
                        capabilites.Add(Locks.Capabilities.LockCapabilities.OTABootLoader);
                        capabilites.Add(Locks.Capabilities.LockCapabilities.ChangeBleAdvertisingRate);
                        capabilites.Add(Locks.Capabilities.LockCapabilities.SecondaryKeys);
                        capabilites.Add(Locks.Capabilities.LockCapabilities.CustomData);
                        capabilites.Add(Locks.Capabilities.LockCapabilities.CustomDataInAdvertisingData);
                        capabilites.Add(Locks.Capabilities.LockCapabilities.RandomNumberInAdvertisingData);
                        capabilites.Add(Locks.Capabilities.LockCapabilities.BatteryLevelsInAdvertisingData);
                        capabilites.Add(Locks.Capabilities.LockCapabilities.BatteryLevel200Percent);
                        // The firmware gates stack. At or above FIRMWARE_ELELOCK2_1_0 the battery
                        // bytes may be voltages, and at or above FIRMWARE_ELELOCK2_2_0 lock
                        // sessions are added as well.
                        if (FirmwareVersion.Gte(Consts.FIRMWARE_ELELOCK2_1_0))
                        {
                            capabilites.Add(Locks.Capabilities.LockCapabilities.BatteryLevelVoltageAvailable);
                        }
                        if (FirmwareVersion.Gte(Consts.FIRMWARE_ELELOCK2_2_0))
                        {
                            capabilites.Add(Locks.Capabilities.LockCapabilities.LockSession);
                        }
                        if (LockType == LockType.Eleven)
                        {
                            capabilites.Add(Locks.Capabilities.LockCapabilities.Dynamic);
                            capabilites.Add(Locks.Capabilities.LockCapabilities.PinMethod);
                        }
                        // Runs after every capability has been added but before the array is
                        // built, since it checks this list for the voltage capabilities.
                        SetExtendedInfo(capabilites);
                    }
                    break;
                case LockType.MLockMode1:
                case LockType.MLockMode2:
                case LockType.MLockMode3:
                case LockType.MLockMode4:
                case LockType.MLockMode5:
                case LockType.MLockMode6:
                    // The parsed major and minor are cast to bytes (values above 255 wrap) and
                    // reinterpreted through MLockVersion. IsMLock2 is judged on the converted
                    // version.
                    var mlockVersion = new Lock.Locks.MLockVersion((byte)FirmwareVersion.Major, (byte)FirmwareVersion.Minor);
                    FirmwareVersion = mlockVersion.ToSemVer();
                    IsMLock2 = FirmwareVersion.Gte(Consts.FIRMWARE_MLOCK2);
                    if (IsMLock2)
                    {
                        capabilites.Add(Locks.Capabilities.LockCapabilities.MLockBus);
                        if (FirmwareVersion.Gte(Consts.FIRMWARE_MLOCK2_CONFIGURABLE))
                        {
                            capabilites.Add(Locks.Capabilities.LockCapabilities.MLockConfigurable);
                        }
                    }
                    else
                    {
                        // Bus and hub are exclusive: firmware below FIRMWARE_MLOCK2 gets only the
                        // hub capability.
                        capabilites.Add(Locks.Capabilities.LockCapabilities.MLockHub);
                    }

                    // Only modes 5 and 6 raise CustomDataMax and MaxSecondaryKeys. Other modes
                    // keep whatever these held, which is 0 on a fresh instance.
                    switch (LockType)
                    {
                        case LockType.MLockMode5:
                        case LockType.MLockMode6:
                            CustomDataMax = 8;
                            MaxSecondaryKeys = 8;
                            capabilites.Add(Locks.Capabilities.LockCapabilities.SecondaryKeys);
                            break;
                        default:
                            break;
                    }

                    capabilites.Add(Locks.Capabilities.LockCapabilities.OTABootLoader);
                    capabilites.Add(Locks.Capabilities.LockCapabilities.ChangeBleAdvertisingRate);
                    capabilites.Add(Locks.Capabilities.LockCapabilities.CustomData);
                    capabilites.Add(Locks.Capabilities.LockCapabilities.BatteryLevelVoltageAvailable);

                    // The advertising extras differ by mode: Mode2 carries custom data, modes 1, 3
                    // and 6 carry a random number, and modes 4 and 5 carry neither.
                    switch (LockType)
                    {
                        case LockType.MLockMode2:
                            capabilites.Add(Locks.Capabilities.LockCapabilities.CustomDataInAdvertisingData);
                            break;
                        case LockType.MLockMode1:
                        case LockType.MLockMode3:
                        case LockType.MLockMode6:
                            capabilites.Add(Locks.Capabilities.LockCapabilities.RandomNumberInAdvertisingData);
                            break;
                        default:
                            break;
                    }

                    // Lock types with no case here, such as Peacock or Elelock, end with an empty
                    // capability list.
                    break;
            }

            LockCapabilities = capabilites.ToArray();
        }

        /// <summary>
        /// Depends on IsMLock2, so for MLock types it is meaningful only after Init. Eleven has no
        /// case and reports Unknown, while Elelock1 and Elelock2 share AppLock.
        /// </summary>
        public OTAFirmwareType OTAFirmwareType
        {
            get
            {
                switch (LockType)
                {
                    case LockType.Peacock:
                    case LockType.Elelock:
                        return OTAFirmwareType.Unsupported;
                    case LockType.Elelock1:
                    case LockType.Elelock2:
                        return OTAFirmwareType.AppLock;
                    case LockType.Elelock3:
                        return OTAFirmwareType.AppLock3;
                    case LockType.Bruce:
                        return OTAFirmwareType.Bruce;
                    case LockType.Cam2AppLock:
                        return OTAFirmwareType.Cam2AppLock;
                    case LockType.Hulk:
                        return OTAFirmwareType.Hulk;
                    case LockType.MLockMode1:
                    case LockType.MLockMode2:
                    case LockType.MLockMode3:
                    case LockType.MLockMode4:
                    case LockType.MLockMode5:
                    case LockType.MLockMode6:
                        return IsMLock2 ? OTAFirmwareType.MLock2 : OTAFirmwareType.MLock;
                    default:
                        return OTAFirmwareType.Unknown;
                }
            }
        }

        private void SetExtendedInfo(IEnumerable<LockCapabilities> lockCapabilities)
        {
            // Only reached when the data has at least 15 bytes. Byte 3 is a status flag, kept as
            // the one-byte custom data (CustomDataMax is 1 on this path) and tested for the open
            // bit.
            var statusFlag = DeviceInfo.ManufacturerData[3];
            CustomData = new byte[] { statusFlag };
            LockOpen = (Consts.FLAG_LOCK_OPEN & statusFlag) == Consts.FLAG_LOCK_OPEN;

            // Bytes 4 and 5 are read as voltages only if both capabilities are present and byte 16
            // exists and equals 1. Otherwise they are plain percentages.
            var isBatteryLevelVoltage = lockCapabilities.Contains(Locks.Capabilities.LockCapabilities.BatteryLevelVoltageAvailable) &&
                lockCapabilities.Contains(Locks.Capabilities.LockCapabilities.BatteryLevelsInAdvertisingData) &&
                DeviceInfo.ManufacturerData.Length > 16 &&
                DeviceInfo.ManufacturerData[16] == 1;

            var batteryLevels = new List<BatteryLevel>
            {
                new BatteryLevel(BatteryLevelType.PrimaryUnderLoad, DeviceInfo.ManufacturerData[4], isBatteryLevelVoltage),
                new BatteryLevel(BatteryLevelType.PrimaryOffLoad, DeviceInfo.ManufacturerData[5], isBatteryLevelVoltage)
            };
            BatteryLevels = new BatteryLevels(batteryLevels);
        }

        /// <summary>
        /// Name defaults to the advertised name. In bootloader mode, an address starting with a
        /// known prefix has its colons removed and everything from character 6 on becomes the name,
        /// so a six-byte address keeps its last three bytes. Otherwise a non-blank cached name is
        /// used.
        /// </summary>
        internal bool SetLockNameAndId(string name)
        {
            Name = name;
            if (IsBootloaderMode)
            {
                if (Consts.LOCK_BLE_PREFIXES.Any(prefix => DeviceInfo.Address.StartsWith(prefix)))
                {
                    var addr = DeviceInfo.Address.Replace(":", string.Empty);
                    Name = addr.Substring(6);
                }
                else if (!string.IsNullOrWhiteSpace(DeviceInfo.NameCached))
                {
                    Name = DeviceInfo.NameCached;
                }
            }

            try
            {
                // Parsed as hex, so "1A2B" gives Id 6699. A null or non-hex name returns false,
                // with Name still set and Id unchanged.
                Id = int.Parse(Name, NumberStyles.HexNumber);
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
