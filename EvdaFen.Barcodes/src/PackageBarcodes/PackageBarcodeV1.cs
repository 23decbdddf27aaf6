using System;
using EvdaFen.Barcodes.Checksums;
using EvdaFen.Enums;

namespace EvdaFen.Barcodes.PackageBarcodes
{
    /// <summary>
    /// Older package barcode: 22 digits without a checksum, or 24 digits with a Modulo103 checksum
    /// appended.
    /// </summary>
    public class PackageBarcodeV1 : IPackageBarcode
    {
        /// <summary>
        /// The consignment code for the package.
        /// </summary>
        public IConsignmentCode ConsignmentCode { get; private set; }

        /// <summary>
        /// This is the externalId of the site that the package should be delivered to.
        /// </summary>
        public int? DeliverySiteId { get; private set; }

        /// <summary>
        /// Only relevant for PackageBarcodeV2 barcodes.
        /// This is the site that the package should be returned to for Return type packages.
        /// </summary>
        [Obsolete("Only relevant for PackageBarcodeV2 barcodes")]
        public int? ReturnSiteId => null;

        /// <summary>
        /// Only relevant for PackageBarcodeV2 barcodes
        /// This is the site that the package originated from for Return type packages.
        /// </summary>
        [Obsolete("Only relevant for PackageBarcodeV2 barcodes")]
        public int? OriginatingSiteId => null;

        public DeliveryItemType DeliveryItemType => this.PackageBarcodeType.AsDeliveryItemType();

        public PackageBarcodeVersion Version { get; private set; }

        public PackageBarcodeType PackageBarcodeType { get; private set; }

        private readonly string _packageBarcodeString;

        /// <summary>
        /// Constructs a PackageBarcode from a 22 - 24 digit string.
        /// </summary>
        public PackageBarcodeV1(string packageBarcodeString)
        {
            if (packageBarcodeString == null) throw new ArgumentNullException("packageBarcodeString");
            if (packageBarcodeString.Length != 22 && packageBarcodeString.Length != 24) throw new ArgumentException("Unexpected barcode length.", "packageBarcodeString");

            _packageBarcodeString = packageBarcodeString;
            // Version comes from the first digit, which the parser regex requires to be 0.
            Version = (PackageBarcodeVersion)int.Parse(packageBarcodeString.Substring(0, 1));
            PackageBarcodeType = (PackageBarcodeType)int.Parse(packageBarcodeString.Substring(1, 2));
            // Position 3 is skipped; the 12-digit consignment code starts at position 4.
            ConsignmentCode = new ConsignmentCodeV1(packageBarcodeString.Substring(4, 12));
            // Delivery site is the four digits at positions 16-19; positions 20-21 are not read.
            DeliverySiteId = int.Parse(packageBarcodeString.Substring(16, 4));
        }

        /// <summary>
        /// Returns true if the barcode has a valid checksum. Always returns true for v1 barcodes with no checksums.
        /// </summary>
        public bool IsChecksumValid()
        {

            // V1 barcodes do not have checksums, always return true.
            if (_packageBarcodeString.Length == 22) return true;

            string recalculatedChecksum = FormatWithRecalculatedChecksum();
            return _packageBarcodeString.Equals(recalculatedChecksum);

        }

        /// <summary>
        /// A 24-digit barcode is always output with a freshly computed checksum, so a wrong
        /// checksum that was scanned in is replaced here.
        /// </summary>
        public override string ToString()
        {
            return FormatWithRecalculatedChecksum();
        }

        public string ToDisplayString()
        {
            return FormatWithRecalculatedChecksum();
        }

        private string FormatWithRecalculatedChecksum()
        {
            // V1 barcodes have no checksums, return unmodified.
            if (_packageBarcodeString.Length == 22) return _packageBarcodeString;

            // Only the first 22 digits are checksummed; their even length lets Modulo103 pair
            // them.
            string formattedWithoutChecksum = _packageBarcodeString.Substring(0, 22);
            string checksum = Modulo103.Calculate(formattedWithoutChecksum);
            return formattedWithoutChecksum + checksum;
        }
    }
}
