/*
 * Holds the address, name, advertised manufacturer data and signal strength of a scanned BLE
 * device; subclasses mark beacons by overriding IsBeacon.
 */
namespace EvdaFen.Konnect.Core.Ble
{
    public class DeviceInfo
    {
        public string Address { get; private set; }
        public string Name { get; set; }
        internal string NameCached { get; set; }
        public byte[] ManufacturerData { get; private set; }
        public int Rssi { get; }
        public virtual bool IsBeacon() { return false; }

        public DeviceInfo(string address, string name, byte[] manufacturerData, int rssi)
        {
            this.Address = address;
            this.Name = name;
            this.ManufacturerData = manufacturerData;
            this.Rssi = rssi;
        }

        /// <summary>
        /// Returns a plain DeviceInfo with a copied ManufacturerData array, which must not be null;
        /// NameCached and any subclass data are not carried over.
        /// </summary>
        public DeviceInfo Clone()
        {
            return new DeviceInfo(this.Address, this.Name, this.ManufacturerData.Clone() as byte[], this.Rssi);
        }
    }
}
