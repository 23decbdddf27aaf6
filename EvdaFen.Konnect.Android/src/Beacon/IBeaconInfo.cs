/*
 * Device record for an advertisement parsed as an iBeacon: it adds the beacon UUID string and the
 * major and minor numbers to the base fields, and always reports itself as a beacon.
 */
using EvdaFen.Konnect.Core.Ble;

namespace EvdaFen.Konnect.Android.Beacon
{
    public class IBeaconInfo : DeviceInfo
    {
        public string Uuid { get; set; }
        public short Major { get; set; }
        public short Minor { get; set; }

        public IBeaconInfo(string address, string name, byte[] manufacturerData, int rssi, string uuid, short major, short minor) : base(address, name, manufacturerData, rssi)
        {
            Uuid = uuid;
            Major = major;
            Minor = minor;
        }

        public override bool IsBeacon()
        {
            return true;
        }
    }
}
