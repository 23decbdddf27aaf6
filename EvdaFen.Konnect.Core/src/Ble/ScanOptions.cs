namespace EvdaFen.Konnect.Core.Ble
{
    /// <summary>
    /// How repeated advertisements from the same device are reported during a scan.
    /// </summary>
    public enum ScanType
    {
        /// <summary> If the same device is announcing, return once.</summary>
        Unique, 
        /// <summary> If the same device is announcing, return only if the advertising data has changed.</summary>
        AdvertisingDataChanged,
        /// <summary> If the same device is announcing, return as much as possible. </summary>
        All,
    }

    public class ScanOptions
    {
        /// <summary>
        /// Defaults to Unique, the first enum value.
        /// </summary>
        public ScanType ScanType { get; set; }

        /// <summary> Duration of the scan in seconds.</summary>
        public int? ScanDuration { get; set; }

        /// <summary> Defaults to true</summary>
        public bool AdaptiveScanDuration { get; set; } = true;

        public string DeviceName { get; set; }

        /// <summary>
        /// An exact device address. BeaconClientBase passes it in colon-separated form.
        /// </summary>
        public string Address { get; set; }

        public string[] AddressPrefixes;
        
        /// <summary> Determines whether or not a device must include a name to be returned. Defaults to true </summary>
        public bool MustIncludeName { get; set; } = true;

        /// <summary> Determines whether or not Beacons are returned during the scan. Defaults to false </summary>
        public bool IncludeBeacons { get; set; }
    }
}
