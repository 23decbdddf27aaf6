/*
 * Event data for the end of a beacon scan; it carries no fields.
 */
using System;

namespace EvdaFen.Konnect.Core.Beacon
{
    public class BeaconScanCompletedEventArgs : EventArgs
    {
    }
}
