namespace EvdaFen.Konnect.Core.Lock.Locks.Capabilities
{
    /// <summary>
    /// These are explicit indexes starting at 0, not flags, so they cannot be combined with OR.
    /// </summary>
    public enum LockCapabilities
    {
        SecondaryKeys = 0,
        CustomData = 1,
        CustomDataInAdvertisingData = 2,
        ChangeBleAdvertisingRate = 3,
        OTABootLoader = 4,
        BatteryLevelsInAdvertisingData = 5,
        BatteryLevel200Percent = 6,
        RandomNumberInAdvertisingData = 7,
        BatteryLevelVoltageAvailable = 8,
        LockSession = 9,
        MLockHub = 10,
        MLockBus = 11,
        MLockConfigurable = 12,
        /// <summary>
        /// The custom data byte carries the dynamic locker state (see DynamicCustomData).
        /// </summary>
        Dynamic = 13,
        /// <summary>
        /// Opened by a code (PIN) method as well as by app key.
        /// </summary>
        PinMethod = 14,
        UKWriteCapable = 15,
        EncryptionKey = 16
    }
}
