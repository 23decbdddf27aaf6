/*
 * A scanned device that also holds an Eddystone namespace and instance id, kept both as the raw
 * bytes and as strings built by LockUtils.AsHexString in the constructor.
 */
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;

namespace EvdaFen.Konnect.Core.Beacon
{
    public class EddyStoneBeacon : DeviceInfo
    {
        public EddyStoneBeacon(string address, string name, byte[] manufacturerData, int rssi, byte[] namespaceIdBytes, byte[] instanceIdBytes)
            : base(address, name, manufacturerData, rssi)
        {
            this.NamespaceIdBytes = namespaceIdBytes;
            this.InstanceIdBytes = instanceIdBytes;
            this.NamespaceId = LockUtils.AsHexString(namespaceIdBytes);
            this.InstanceId = LockUtils.AsHexString(instanceIdBytes);
        }

        public byte[] NamespaceIdBytes { get; }
        public string NamespaceId { get; }
        public byte[] InstanceIdBytes { get; }
        public string InstanceId { get; }

        /// <summary>
        /// Reports true where a plain DeviceInfo reports false.
        /// </summary>
        public override bool IsBeacon() { return true; }
    }
}
