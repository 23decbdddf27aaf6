/*
 * Describes one app lock. It exposes read-only identity, firmware, signal, battery, dynamic-state
 * and door-size values, with the firmware version given both as a string and as a Semver. State is
 * its only settable member. It has four events for state changes, closing, opening and success,
 * and Execute runs an ILockOperation against the lock.
 */
using System;
using System.Threading.Tasks;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;
using Semver = EvdaFen.Konnect.Core.Common.Semver;
using EvdaFen.AppLockAccess.Operations;

namespace EvdaFen.AppLockAccess
{
    public interface IAppLockModel
    {
        int Id { get; }
        string Name { get; }
        string LockType { get; }
        string FirmwareVersion { get; }
        Semver FirmwareVersionSemver { get; }
        string Address { get; }
        int Rssi { get; }
        OTAFirmwareType FirmwareType { get; }
        string CurrentBatteryLevel { get; }
        DynamicLockerState DynamicState { get; }
        DoorSize DoorSize { get; }

        AppLockState State { get; set; }

        event EventHandler<AppLockStateChangedEventArgs> StateChanged;
        event EventHandler<AppLockClosedEventArgs> Closed;
        event EventHandler<AppLockOpenedEventArgs> Opened;
        event EventHandler<AppLockOperationSuccessEventArgs> Success;

        Task Execute(ILockOperation operation);
    }
}
