/*
 * Try-pattern: returns whether the barcode yielded a tracking number, which is passed out.
 */
namespace EvdaFen.SelfServe.App.Features.Returns
{
    public interface IPackageBarcodeWrapper
    {
        bool TrackingNumberReturnedFromBarcodeOk(string barcode, out string trackingNumber);
    }
}
