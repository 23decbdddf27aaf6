/*
 * Carries what is known about a found beacon: a base class with its Uuid, kind and source device,
 * and one subclass each for iBeacon and Eddystone data.
 */
using System;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;

namespace EvdaFen.Konnect.Core.Beacon
{
    public enum BeaconType
    {
        Unknown,
        iBeacon,
        EddyStone
    }

    public class BeaconFoundEventArgs : EventArgs
    {
        public string Uuid { get; set; }
        public BeaconType BeaconType { get; set; }
        public DeviceInfo DeviceInfo { get; }

        /// <summary>
        /// Leaves DeviceInfo null and BeaconType at Unknown, its first value.
        /// </summary>
        public BeaconFoundEventArgs() { }

        public BeaconFoundEventArgs(DeviceInfo deviceInfo)
        {
            this.DeviceInfo = deviceInfo;
        }
    }

    public class IBeaconFoundEventArgs : BeaconFoundEventArgs
    {
        public short Minor { get; set; }
        public short Major { get; set; }
        /// <summary>
        /// Nullable, so an absent value stays distinguishable from zero.
        /// </summary>
        public double? Accuracy { get; set; }

        public IBeaconFoundEventArgs()
        {
            this.BeaconType = BeaconType.iBeacon;
        }
        public IBeaconFoundEventArgs(DeviceInfo deviceInfo) : base(deviceInfo)
        {
            this.BeaconType = BeaconType.iBeacon;
        }
    }

    /// <summary>
    /// BeaconClientBase fills this from an EddyStoneBeacon, putting the namespace id in Uuid.
    /// </summary>
    public class EddyStoneBeaconFoundEventArgs : BeaconFoundEventArgs
    {
        public string InstanceId { get; set; }
        public byte[] InstanceIdBytes { get; set; }

        public EddyStoneBeaconFoundEventArgs(DeviceInfo deviceInfo) : base(deviceInfo)
        {
            this.BeaconType = BeaconType.EddyStone;
        }

    }
}
