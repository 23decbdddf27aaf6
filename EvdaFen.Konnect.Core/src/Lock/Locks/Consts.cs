/*
 * Holds the protocol constants that the lock classes share: BLE service and characteristic UUID
 * strings, address prefixes, firmware version thresholds as Semver values, sign-in flag bits, and
 * the single-byte command and result codes for locks, hubs, QReader devices and the bootloader.
 * EleLock imports the class with using static and compares the first byte of each notification
 * against these codes. Many result codes reuse the byte of the command they answer. The same byte
 * value also appears in more than one group, so a code only has meaning within its group.
 */
using System;
using EvdaFen.Konnect.Core.Common;

namespace EvdaFen.Konnect.Core.Lock.Locks
{
    /// <summary>
    /// Most members are static fields rather than const, so they are read at run time and cannot be
    /// used as switch case labels or attribute arguments. The const members are copied into calling
    /// assemblies at compile time, so changing one of them means rebuilding those callers.
    /// </summary>
    public static class Consts
    {    // Lock service and characteristics.
        public const short LOCK_SESSION_MIN = 10;

        public const string DefaultServiceUuid = "00000000-0000-1000-8000-00805f9b34fb";
        public const string DefaultCharacteristicWriteUuid = "00000000-0000-1000-8000-00805f9b34fb";

        /// <summary>
        /// Reuses the service UUID string, so editing DefaultServiceUuid also changes the notify
        /// characteristic.
        /// </summary>
        public const string DefaultCharacteristicNotifyUuid = DefaultServiceUuid;
        public const string DefaultServiceExtendedUuid = "00060000-f8ce-11e4-abf4-0002a5d5c51b";
        public const string DefaultCharacteristicWriteExtendedUuid = "00060001-f8ce-11e4-abf4-0002a5d5c51b";
        /// <summary>
        /// This is the same string as DefaultCharacteristicWriteExtendedUuid, so writes and
        /// notifications in the extended service share one characteristic UUID.
        /// </summary>
        public const string DefaultCharacteristicNotifyExtendedUuid = "00060001-f8ce-11e4-abf4-0002a5d5c51b";
        /// <summary>
        /// These are colon-separated hex prefixes in the form of device address octets. The first
        /// covers three octets; the second covers two octets plus the separator, so a prefix match
        /// on it accepts any third octet.
        /// </summary>
        public static String[] LOCK_BLE_PREFIXES = new [] { "00:A0:00", "00:B0:" };

        /// <summary>
        /// Declaration order is not version order: 11.0.0 comes before the 2.1.0, 2.2.0 and 10.x
        /// entries below. Compare the values themselves, using the comparison defined on Semver,
        /// rather than relying on their position.
        /// </summary>
        public static Semver FIRMWARE_PEACOCK = new Semver(0, 14, 0);
        public static Semver FIRMWARE_ELELOCK = new Semver(0, 14, 5);
        public static Semver FIRMWARE_ELELOCK1 = new Semver(1, 0, 0);
        public static Semver FIRMWARE_ELELOCK2 = new Semver(2, 0, 3);
        public static Semver FIRMWARE_ELELOCK3 = new Semver(3, 0, 0);
        public static Semver FIRMWARE_BRUCE = new Semver(4, 0, 0);
        public static Semver FIRMWARE_CAM2APPLOCK = new Semver(5, 0, 0);
        public static Semver FIRMWARE_HULK = new Semver(6, 0, 0);
        public static Semver FIRMWARE_ELEVEN = new Semver(11, 0, 0);
        public static Semver FIRMWARE_ELELOCK2_1_0 = new Semver(2, 1, 0);  // New firmware only firmware allowing power level setting, also included upgrade screen for Hub.
        public static Semver FIRMWARE_ELELOCK2_2_0 = new Semver(2, 2, 0); // New firmware only firmware allowing inclusion bag.
        public static Semver FIRMWARE_MLOCK = new Semver(10, 0, 0); // New hub.
        public static Semver FIRMWARE_MLOCK2 = new Semver(10, 0, 15); // New secondary lock allowing door order setting.
        /// <summary>
        /// 10.1.2 is the same boundary that the version notes on the MLOCK configuration and node
        /// commands refer to.
        /// </summary>
        public static Semver FIRMWARE_MLOCK2_CONFIGURABLE = new Semver(10, 1, 2); // New secondary lock allowing door order setting.
        public static String BOOTLOADER_LOCK_NAME = "0B10AD";

        // Flags for opening a lock.
        public static byte FLAG_LOCK_OPEN = 0x01;
        /// <summary>
        /// Each flag is a distinct bit, so several can be combined with bitwise OR into one byte.
        /// For example, SETTIME | OPENDOOR | SETCORRELATIONID gives 0x01 | 0x02 | 0x04 = 0x07.
        /// </summary>
        public static byte EXTENDED_SIGNIN_FLAG_SETTIME = 0x01;
        public static byte EXTENDED_SIGNIN_FLAG_OPENDOOR = 0x02;
        public static byte EXTENDED_SIGNIN_FLAG_SETCORRELATIONID = 0x04;
        public static byte EXTENDED_SIGNIN_FLAG_REMOVESECONDARYKEY = 0x08;
        public static byte EXTENDED_SIGNIN_FLAG_SETCUSTOMDATA = 0x10;
        public static byte EXTENDED_SIGNIN_FLAG_MLOCKDOORINDEX = 0x20;
        public static byte EXTENDED_SIGNIN_FLAG_LOCKSESSION_TIMEOUT = 0x40;
        public static byte EXTENDED_SIGNIN_FLAG_TBD3 = 0x80;

        // Lock commands .... every station can be Locked/Unlocked based on the operation
        public static byte LOCK_COMMAND_GETRANDOMNUMBER = 0x40;
        /// <summary>
        /// Command bytes are not listed in numeric order. Many replies begin with the same byte as
        /// their command, as the matching LOCK_RESULT values show; for example, GETRANDOMNUMBER is
        /// 0x40 and SET_TIME is 0x57 in both lists.
        /// </summary>
        public static byte LOCK_COMMAND_SIGNINEXTENDED = 0x5F;
        public static byte LOCK_COMMAND_CHANGEKEY = 0x41;
        public static byte LOCK_COMMAND_OPEN = 0x4F;
        /// <summary>
        /// A status request is answered either with LOCK_RESULT_LOCKED, which is this same byte
        /// 0x43, or with LOCK_RESULT_STATUS_OPEN 0x55. EleLock uses this pair to end or continue
        /// its closure polling.
        /// </summary>
        public static byte LOCK_COMMAND_GETSTATUS = 0x43;
        public static byte LOCK_COMMAND_GETSECONDARY_LOCKSTATUS = 0x58;
        public static byte LOCK_COMMAND_SET_TIME = 0x57;
        public static byte LOCK_COMMAND_GET_LOGS = 0x52;
        public static byte LOCK_COMMAND_GET_LOGS_TIMED = 0x59;
        /// <summary>
        /// Same byte as LOCK_COMMAND_BOOTLOADER_REBOOT.
        /// </summary>
        public static byte LOCK_COMMAND_REBOOT = 0x5C;
        public static byte LOCK_COMMAND_SET_BLE_ADVERTISING = 0X60;
        public static byte LOCK_COMMAND_ADD_SECONDARYKEY = 0x62;
        public static byte LOCK_COMMAND_MODIFY_SECONDARYKEY = 0x64;
        public static byte LOCK_COMMAND_GETSECONDARY_LOCKSTATUS_EXTENDED = 0x66;
        public static byte LOCK_COMMAND_SET_CUSTOMDATA = 0x67;
        public static byte LOCK_COMMAND_OPEN_EXTENDED = 0x5E;
        public static byte LOCK_COMMAND_SET_BATTERYUNIT_ADVERTISING = 0x68;
        public static byte LOCK_COMMAND_SET_DEFAULT_LOCKSESSION = 0x69;
        public static byte MLOCK_COMMAND_GET_CUSTOMDATA = 0x70;

        public static byte MLOCK_COMMAND_SET_MODE = 0x80;
        public static byte MLOCK_COMMAND_SENDEXTENDERCOMMAND = 0x85;
        public static byte MLOCK_COMMAND_OPENSERVICEDOOR = 0x83;
        public static byte MLOCK_COMMAND_BEGINHUBFIRMWARE = 0x90;
        public static byte MLOCK_COMMAND_SENDHUBFIRMWARE = 0x91;
        public static byte MLOCK_COMMAND_ENDHUBFIRMWARE = 0x92;
        public static byte MLOCK_COMMAND_SENDQREADERCOMMAND = 0x94;
        public static byte MLOCK_COMMAND_SENDQREADERCOMMAND_ENCRYPTED = 0x95;
        public static byte MLOCK_COMMAND_DEBUG_TOGGLE = 0x96;
        public static byte MLOCK_COMMAND_SET_LOCKER_COUNT = 0x97; // firmware version <= 10.1.2
        public static byte MLOCK_COMMAND_GET_CONFIGURATION = 0x9D; // firmware version >= 10.1.2
        public static byte MLOCK_COMMAND_ASSIGN_NODE = 0x98; // firmware version >= 10.1.2
        public static byte MLOCK_COMMAND_UNASSIGN_NODE_BYSERIALNUMBER = 0x99; // firmware version >= 10.1.2
        public static byte MLOCK_COMMAND_UNASSIGN_NODE_BYLOCKER = 0x9A; // firmware version >= 10.1.2
        public static byte MLOCK_COMMAND_PING_NODE_BYLOCKER = 0x9C; // firmware version >= 10.1.2
        public static byte MLOCK_COMMAND_PING_NODE_BYSERIALNUMBER = 0x9B; // firmware version >= 10.1.2

        /// <summary>
        /// Result codes are matched against the first byte of a notification. Where a failure has
        /// its own code, it is the next byte after the success code; for example, ADD_SECONDARYKEY
        /// completes with 0x62 and fails with 0x63.
        /// </summary>
        public static byte LOCK_RESULT_GETRANDOMNUMBER = 0x40;
        public static byte LOCK_RESULT_CHANGEKEY = 0x41;
        public static byte LOCK_RESULT_CHANGEKEY_FAILED = 0x5B;
        public static byte LOCK_RESULT_SIGNIN_OK = 0x46;
        public static byte LOCK_RESULT_SIGNIN_FAIL = 0x44;
        /// <summary>
        /// Shares 0x4F with LOCK_COMMAND_OPEN, just as UNLOCKED_EXTENDED 0x5E matches
        /// LOCK_COMMAND_OPEN_EXTENDED. A failed unlock uses 0x86 instead.
        /// </summary>
        public static byte LOCK_RESULT_UNLOCKED = 0x4F;
        public static byte LOCK_RESULT_UNLOCKED_EXTENDED = 0x5E;
        public static byte LOCK_RESULT_UNLOCK_FAILED = 0x86;
        public static byte LOCK_RESULT_LOCKED = 0x43;
        public static byte LOCK_RESULT_STATUS_OPEN = 0x55;
        public static byte LOCK_RESULT_GETSECONDARY_LOCKSTATUS = 0x58;
        public static byte LOCK_RESULT_SET_TIME = 0x57;
        public static byte LOCK_RESULT_GET_LOGS = 0x52;
        public static byte LOCK_RESULT_GET_LOGS_TIMED = 0x59;
        /// <summary>
        /// A log download ends with either COMPLETE 0x51 or ERROR 0x50. Each timed record before
        /// that arrives as its own notification starting with GET_LOGS_TIMED 0x59.
        /// </summary>
        public static byte LOCK_RESULT_GET_LOGS_COMPLETE = 0x51;
        public static byte LOCK_RESULT_GET_LOGS_ERROR = 0x50;
        public static byte LOCK_RESULT_SET_BLE_ADVERTISING_COMPLETE = 0X60;
        public static byte LOCK_RESULT_SET_BLE_ADVERTISING_FAILED = 0X61;
        public static byte LOCK_RESULT_ADD_SECONDARYKEY_COMPLETE = 0x62;
        public static byte LOCK_RESULT_ADD_SECONDARYKEY_FAILED = 0x63;
        public static byte LOCK_RESULT_MODIFY_SECONDARYKEY_COMPLETE = 0x64;
        public static byte LOCK_RESULT_MODIFY_SECONDARYKEY_FAILED = 0x65;
        public static byte LOCK_RESULT_GETSECONDARY_LOCKSTATUS_EXTENDED = 0x66;
        /// <summary>
        /// This is the only const member among the LOCK_RESULT codes, so it alone can appear as a
        /// switch case label.
        /// </summary>
        public const byte LOCK_RESULT_SET_CUSTOMDATA = 0x67;
        public static byte LOCK_RESULT_SET_BATTERYUNIT_ADVERTISING = 0x68;
        public static byte LOCK_RESULT_SET_DEFAULT_LOCKSESSION_COMPLETE = 0x69;
        public static byte MLOCK_RESULT_GET_CUSTOMDATA = 0x70;
        /// <summary>
        /// GET_CUSTOMDATA uses three codes: 0x70 echoes the request, then 0x71 marks completion or
        /// 0x72 marks failure.
        /// </summary>
        public static byte MLOCK_RESULT_GET_CUSTOMDATA_COMPLETED = 0x71;
        public static byte MLOCK_RESULT_GET_CUSTOMDATA_FAILED = 0x72;
        public static byte MLOCK_RESULT_SET_MODE = 0x80;
        public static byte MLOCK_RESULT_SENDEXTENDERCOMMAND_COMPLETED = 0x85;
        public static byte MLOCK_RESULT_OPENSERVICEDOOR = 0x83;
        public static byte MLOCK_RESULT_BEGINHUBFIRMWARE = 0x90;
        public static byte MLOCK_RESULT_SENDHUBFIRMWARE = 0x91;
        public static byte MLOCK_RESULT_ENDHUBFIRMWARE = 0x92;
        public static byte MLOCK_RESULT_SENDQREADERCOMMAND_COMPLETED = 0x94;
        public static byte MLOCK_RESULT_DEBUG_TOGGLE = 0x96;
        public static byte MLOCK_RESULT_SET_LOCKER_COUNT = 0x97; // firmware version <= 10.1.2
        public static byte MLOCK_RESULT_GET_CONFIGURATION = 0x9D; // firmware version >= 10.1.2
        public static byte MLOCK_RESULT_GET_CONFIGURATION_LOCKER = 0x9E; // firmware version >= 10.1.2
        public static byte MLOCK_RESULT_ASSIGN_NODE = 0x98; // firmware version >= 10.1.2
        public static byte MLOCK_RESULT_UNASSIGN_NODE_BYSERIALNUMBER = 0x99; // firmware version >= 10.1.2
        public static byte MLOCK_RESULT_UNASSIGN_NODE_BYLOCKER = 0x9A; // firmware version >= 10.1.2
        public static byte MLOCK_RESULT_PING_NODE_BYLOCKER = 0x9C; // firmware version >= 10.1.2
        public static byte MLOCK_RESULT_PING_NODE_BYSERIALNUMBER = 0x9B; // firmware version >= 10.1.2

        /// <summary>
        /// The enum is int-backed with Unknown at 0, so a default value reads as Unknown. An int
        /// outside 0 to 4 cast to this type is kept as an unnamed value rather than rejected.
        /// </summary>
        public enum MLockHubError : int
        {
            Unknown = 0,
            CommandUnknown = 1,
            IncorrectLengthSkip = 2,
            IncorrectLengthEmptyRxBuffer = 3,
            CRC = 4
        }
        /// <summary>
        /// Each hub result is its command with bit 0x80 set; for example, 0x31 | 0x80 = 0xB1 and
        /// 0x05 | 0x80 = 0x85. ERROR 0x80 is that bit with no command bits.
        /// </summary>
        public const byte MLOCK_HUB_COMMAND_WAKEUP = 0x01;
        public const byte MLOCK_HUB_COMMAND_GET_FIRMWARE = 0x5;
        public const byte MLOCK_HUB_COMMAND_SET_CONFIGURATION_STATE = 0x30;
        public const byte MLOCK_HUB_COMMAND_GET_NUMBER_OF_DOORS = 0x31;
        public const byte MLOCK_HUB_COMMAND_SET_NUMBER_OF_DOORS = 0x32;
        public const byte MLOCK_HUB_COMMAND_SET_DOOR_ENTRY_TABLE = 0x38;
        public const byte MLOCK_HUB_COMMAND_GET_DOOR_ENTRY_TABLE = 0x39;
        public const byte MLOCK_HUB_RESULT_GET_FIRMWARE = 0x85;
        public const byte MLOCK_HUB_RESULT_SET_CONFIGURATION_STATE = 0xB0;
        public const byte MLOCK_HUB_RESULT_GET_NUMBER_OF_DOORS = 0xB1;
        public const byte MLOCK_HUB_RESULT_SET_NUMBER_OF_DOORS = 0xB2;
        public const byte MLOCK_HUB_RESULT_SET_DOOR_ENTRY_TABLE = 0xB8;
        public const byte MLOCK_HUB_RESULT_GET_DOOR_ENTRY_TABLE = 0xB9;
        public const byte MLOCK_HUB_RESULT_ERROR = 0x80;

        // QReader commandss
        public const byte MLOCK_QREADER_RESULT_ERROR = 0x00;
        /// <summary>
        /// Uses the same layout as MLockHubError, so a default value reads as Unknown.
        /// </summary>
        public enum QReaderError : int
        {
            Unknown = 0,
            NotConfigured = 1,
            CommandUnknown = 2,
            InvalidLength = 3,
            InvalidLengthForCommand = 4,
            Offline = 5,
            AccessDenied = 6,
            Busy = 7
        }
        /// <summary>
        /// These codes are hex, so 0x10 follows 0x09 directly and 0x0A to 0x0F are not among them.
        /// </summary>
        public const byte QREADER_GET_IDENTIFIER_COMMAND = 0x03;
        public const byte QREADER_SET_COMMS_STATE_COMMAND = 0x04;
        public const byte QREADER_SET_COMMS_SET_WIFI_SSID_COMMAND = 0x05;
        public const byte QREADER_SET_COMMS_SET_WIFI_PASSWORD_COMMAND = 0x06;
        public const byte QREADER_SET_COMMS_SET_GPRS_APN_COMMAND = 0x07;
        public const byte QREADER_SET_COMMS_SET_GPRS_APN_USERNAME_COMMAND = 0x08;
        public const byte QREADER_SET_COMMS_SET_GPRS_APN_PASSWORD_COMMAND = 0x09;
        public const byte QREADER_SET_COMMS_SET_PIN_COMMAND = 0x10;
        public const byte QREADER_SET_DOOR_CONFIGURATION_COMMAND = 0x11;
        public const byte QREADER_SET_SCAN_TIME_PER_ANTENNA = 0x12;
        public const byte QREADER_SET_SCANTYPE_COMMAND = 0x13;
        public const byte QREADER_COMMAND_SET_COMMSTYPE = 0x15;
        public const byte QREADER_GET_FIRMWARE_VERSION_COMMAND = 0x16;
        public const byte QREADER_GET_SETUP_STATUS_COMMAND = 0x17;
        public const byte QREADER_RESET_COMMAND = 0x18;
        public const byte QREADER_SET_ENVIRONMENT_COMMAND = 0x24;
        public const byte QREADER_SET_ENVIRONMENT_URL_COMMAND = 0x25;

        // Boot commands.
        public const byte LOCK_COMMAND_BOOTLOADER_REBOOT = 0x5C;
        public const byte LOCK_COMMAND_BOOTLOADER_REBOOT_AND_CORRUPT = 0x9F;
        /// <summary>
        /// The bootloader commands run contiguously from 0x31 to 0x3C, plus 0x45. Bytes 0x31, 0x32,
        /// 0x38 and 0x39 are also hub command codes, so the byte alone does not identify the
        /// command.
        /// </summary>
        public const byte Bootloader_COMMAND_CHECKSUM = 0x31;
        public const byte Bootloader_COMMAND_REPORT_SIZE = 0x32;
        public const byte Bootloader_COMMAND_APP_STATUS = 0x33;
        public const byte Bootloader_COMMAND_ERASE = 0x34;
        public const byte Bootloader_COMMAND_SYNC = 0x35;
        public const byte Bootloader_COMMAND_APP_ACTIVE = 0x36;
        public const byte Bootloader_COMMAND_DATA = 0x37;
        public const byte Bootloader_COMMAND_ENTER = 0x38;
        public const byte Bootloader_COMMAND_PROGRAM = 0x39;
        public const byte Bootloader_COMMAND_GET_ROW_CHKSUM = 0x3A;
        public const byte Bootloader_COMMAND_EXIT = 0x3B;
        public const byte Bootloader_COMMAND_GET_METADATA = 0x3C;
        public const byte Bootloader_COMMAND_VERIFY_FLS_ROW = 0x45;
    }
}
