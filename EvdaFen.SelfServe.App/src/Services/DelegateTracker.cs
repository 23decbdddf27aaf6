using System;
using EvdaFen.SelfServe.App.Common.Core.BarcodeScanning;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// One shared holder (registered single instance) of the handler that the camera's barcode
    /// results go to; the page that scans sets it.
    /// </summary>
    public class DelegateTracker : IDelegateTracker
    {
        public Action<BarcodeCaptureInstance> ProcessBarcodeCapture { get; set; }
    }
}
