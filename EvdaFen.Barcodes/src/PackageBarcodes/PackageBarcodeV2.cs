using System;
using EvdaFen.Barcodes.Checksums;
using EvdaFen.Enums;

namespace EvdaFen.Barcodes.PackageBarcodes
{
    /// <summary>
    /// Package barcode carrying a field person: 26 digits without a checksum, or 28 digits with the
    /// checksum placed at positions 3-4, straight after the type.
    /// </summary>
    public class PackageBarcodeV2 : IPackageBarcodeV2, IPackageBarcode
    {
        /// <summary>
        /// The consignment code for the package.
        /// </summary>
        public IConsignmentCode ConsignmentCode { get; private set; }

        /// <summary>
        /// Only relevant for PackageBarcodeV1 barcodes
        /// </summary>
        public int? DeliverySiteId => null;

        public string JobCode => null;

        public int? ReturnSiteId => null;

        public int? OriginatingSiteId => null;

        public DeliveryItemType DeliveryItemType => PackageBarcodeType.AsDeliveryItemType();

        public PackageBarcodeVersion Version { get; private set; }

        public PackageBarcodeType PackageBarcodeType { get; private set; }

        private readonly string _packageBarcodeString;

        /// <summary>
        /// Returns the Field person id read from the barcode.
        /// </summary>
        public int FieldPersonId { get; private set; }

        /// <summary>
        /// Not included in barcode.
        /// </summary>
        public string CustomerReference => null;

        public static implicit operator PackageBarcodeV2(string barcode) => new PackageBarcodeV2(barcode);
        public static implicit operator string(PackageBarcodeV2 barcode) => barcode.ToString();

        /// <summary>
        /// Constructs a PackageBarcode from a 26 or 28 digit string.
        /// </summary>
        public PackageBarcodeV2(string packageBarcodeString)
        {
            if (packageBarcodeString == null) throw new ArgumentNullException("packageBarcodeString");
            if (packageBarcodeString.Length != 26 && packageBarcodeString.Length != 28) throw new ArgumentException("Unexpected barcode length.", "packageBarcodeString");

            _packageBarcodeString = packageBarcodeString;
            Version = (PackageBarcodeVersion)int.Parse(packageBarcodeString.Substring(0, 1));
            PackageBarcodeType = (PackageBarcodeType)int.Parse(packageBarcodeString.Substring(1, 2));
            IConsignmentCodeParser parser = new ConsignmentCodeParser();

            if (packageBarcodeString.Length == 26)
            {
                ConsignmentCode = parser.Parse(packageBarcodeString.Substring(3, 14));
            }
            else
            {
                // In the 28-digit form the checksum shifts the consignment code two places, to
                // positions 5-18.
                ConsignmentCode = parser.Parse(packageBarcodeString.Substring(5, 14));
            }

            // The field person is always the last nine digits, whichever length the barcode has.
            FieldPersonId = int.Parse(packageBarcodeString.Right(9));
        }

        public PackageBarcodeV2(PackageBarcodeType type, IConsignmentCode consignmentCode, int fieldPersonId) {
            Version = PackageBarcodeVersion.V2;
            PackageBarcodeType = type;
            ConsignmentCode = consignmentCode;
            FieldPersonId = fieldPersonId;
            // Built without a checksum, so the string is the 26-digit form. Padding never
            // truncates, so a field person above 999999999 lengthens it.
            _packageBarcodeString = string.Format("{0:d1}{1:d2}{2}{3:d9}", (int)Version, (int)PackageBarcodeType, consignmentCode.ToV2String(), fieldPersonId);
        }

        /// <summary>
        /// Returns true if the barcode has a valid checksum. Always returns true for barcodes with no checksums.
        /// </summary>
        public bool IsChecksumValid()
        {

            if (_packageBarcodeString.Length == 26) return true; // V2 barcodes do not have checksums, always return true.

            string recalculatedChecksum = FormatWithRecalculatedChecksum();
            return _packageBarcodeString.Equals(recalculatedChecksum);

        }

        /// <summary>
        /// Returns a barcode with checksum removed, suitable for output on non-checksum capable thermal hardware.
        /// </summary>
        public override string ToString()
        {
            // Strips the checksum so that the output is always 26 digits.
            return FormatWithoutChecksum();
        }

        /// <summary>
        /// Returns a barcode with checksum included, suitable to be displayed on screen.
        /// </summary>
        public string ToDisplayString()
        {
            return FormatWithRecalculatedChecksum();
        }

        private string FormatWithoutChecksum()
        {
            if (_packageBarcodeString.Length == 26) return _packageBarcodeString; // V2 barcodes have no checksums, return unmodified.

            // Removes the two checksum digits at positions 3-4.
            return _packageBarcodeString.Substring(0, 3) + _packageBarcodeString.Substring(5);
        }

        private string FormatWithRecalculatedChecksum()
        {
            string formattedWithoutChecksum = FormatWithoutChecksum();
            string checksum = Modulo103.Calculate(formattedWithoutChecksum);
            // The checksum is computed over the 26 digits without it, then put back at position 3.
            // Example: "1" + "05" + 23 more digits gives "105" + checksum + the rest.
            return formattedWithoutChecksum.Substring(0, 3) + checksum + formattedWithoutChecksum.Substring(3);
        }
    }
}
