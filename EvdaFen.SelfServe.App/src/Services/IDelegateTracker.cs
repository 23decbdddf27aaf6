/*
 * Exposes one settable Action that handles a BarcodeCaptureInstance.
 */
using System;
using EvdaFen.SelfServe.App.Common.Core.BarcodeScanning;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IDelegateTracker
    {
        Action<BarcodeCaptureInstance> ProcessBarcodeCapture { get; set; }
    }
}
