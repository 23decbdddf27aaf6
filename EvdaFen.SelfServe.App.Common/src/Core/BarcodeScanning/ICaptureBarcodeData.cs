/*
 * Captures barcodes behind a prompt, either continuously by calling an action for each 1D barcode,
 * or once for any barcode. It also signals scan success or failure.
 */
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Common.Core.BarcodeScanning
{
    public interface ICaptureBarcodeData2
    {
        Task ContinuallyCapture1DBarcodes(System.Action<BarcodeCaptureInstance> onScanAction, string prompt);
        Task<BarcodeCaptureInstance> CaptureSingleGenericBarcode(string prompt);
        Task ScanSuccess();
        Task ScanUnsuccessful(string message);


    }

    public enum BarcodeScanAttemptResult
    {
        Successful,
        Cancelled,
        Failed,
        CouldNotScan
    }
}
