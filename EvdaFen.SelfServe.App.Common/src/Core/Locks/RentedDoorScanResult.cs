/*
 * A plain data record that pairs one scanned lock with its door index, door number, external site
 * id and default-door flag.
 */
using System;
using EvdaFen.AppLockAccess;

namespace EvdaFen.SelfServe.App.Common.Core.Locks
{
    public class RentedDoorScanResult
    {
        public int Index;
        public bool IsDefaultDoor;
        public AppLockModel AppLock;
        public string SiteExternalId;
        public int DoorNumber;
    }
}
