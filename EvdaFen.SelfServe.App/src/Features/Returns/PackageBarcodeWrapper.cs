using EvdaFen.Barcodes.PackageBarcodes;
using EvdaFen.SelfServe.App.Common.Logging;

namespace EvdaFen.SelfServe.App.Features.Returns
{
    /// <summary>
    /// Reads the tracking number (the consignment code) from a package barcode whose checksum
    /// holds.
    /// </summary>
    public class PackageBarcodeWrapper : IPackageBarcodeWrapper
    {
        private readonly ILogger _logger;

        private static string ClassName => "[PackageBarcodeWrapper]";

        public PackageBarcodeWrapper(ILogger logger)
        {
            _logger = logger;
        }

        public bool TrackingNumberReturnedFromBarcodeOk(string barcode, out string trackingNumber)
        {
            var methodId = $"{ClassName}.[TrackingNumberReturnedFromBarcodeOk]";
            trackingNumber = null;

            // The parser refuses null or blank input and trims what it reads.
            if (!new PackageBarcodeParser().TryParse(barcode, out var packageBarcode) ||
                !packageBarcode.IsChecksumValid())
            {
                _logger.LogDebug($"{methodId} Not a valid package barcode");
                return false;
            }

            trackingNumber = packageBarcode.ConsignmentCode.ToString();
            return true;
        }
    }
}
