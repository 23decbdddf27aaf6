/*
 * Event data for the start of a beacon scan; it carries no fields.
 */
using System;

namespace EvdaFen.Konnect.Core.Beacon
{
    public class BeaconScanStartedEventArgs : EventArgs
    {
    }
}
