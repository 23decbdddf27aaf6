namespace EvdaFen.Konnect.Core.Lock.Firmware
{
    /// <summary>
    /// A lock and the firmware image to put on it. Key opens the lock's application, BootloaderKey
    /// its bootloader; FirmwareType must match the lock's OTAFirmwareType.
    /// </summary>
    public class LockToUpdate
    {
        public int LockId { get; set; }

        public int UserId { get; set; }

        public string Key { get; set; }

        public string BootloaderKey { get; set; }

        public OTAFirmwareType FirmwareType { get; set; }

        public byte[] Firmware { get; set; }
    }
}
