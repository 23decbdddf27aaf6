namespace EvdaFen.Konnect.Core.Lock.Firmware
{
    /// <summary>
    /// Outcome of updating one lock. FailedRow is the firmware row at which a failed transfer
    /// stopped, so a new attempt can resume there.
    /// </summary>
    public class SingleFirmwareUpdateResult
    {
        public LockToUpdate LockToUpdate { get; set; }

        public bool Success { get; set; }

        public FailedUpdateReason FailedUpdateReason { get; set; }

        public string ErrorMessage { get; set; }

        public int FailedRow { get; set; }
    }
}
