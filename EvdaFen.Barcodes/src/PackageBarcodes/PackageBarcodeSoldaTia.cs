/*
 * Holds a 28-character package barcode that carries a destination site and box. The string
 * constructor slices fixed fields: type at 1–2, a 14-character consignment code at 3–16 read by
 * ConsignmentCodeParser, site at 17–22 and box at 23–25, leaving 26–27 for the checksum. The parts
 * constructor lays out the same fields and appends a Modulo103 checksum. ToString and
 * ToDisplayString both return the stored string with its checksum.
 */
using System;
using EvdaFen.Barcodes.Checksums;
using EvdaFen.Enums;

namespace EvdaFen.Barcodes.PackageBarcodes
{
    public class PackageBarcodeSoldaTia : IPackageBarcodeSoldaTia, IPackageBarcode
    {
        public PackageBarcodeVersion Version { get; private set; }

        public PackageBarcodeType PackageBarcodeType { get; private set; }

        public IConsignmentCode ConsignmentCode { get; private set; }

        /// <summary>
        /// This is the externalId of the site that the package should be delivered to.
        /// </summary>
        public int? DeliverySiteId => DestinationSiteCode;

        /// <summary>
        /// This format carries no return or originating site, so both are always null.
        /// </summary>
        public int? ReturnSiteId => null;

        public int? OriginatingSiteId => null;

        public DeliveryItemType DeliveryItemType => PackageBarcodeType.AsDeliveryItemType();

        public int DestinationSiteCode { get; private set; }

        public int DestinationBoxNumber { get; private set; }

        private readonly string _packageBarcodeString;

        public static implicit operator PackageBarcodeSoldaTia(string barcode) => new PackageBarcodeSoldaTia(barcode);
        public static implicit operator string(PackageBarcodeSoldaTia barcode) => barcode.ToString();

        public PackageBarcodeSoldaTia(string packageBarcodeString)
        {
            if (packageBarcodeString == null) throw new ArgumentNullException("packageBarcodeString");
            // Only null and length are checked; a non-digit in a numeric field makes int.Parse
            // throw FormatException.
            if (packageBarcodeString.Length != 28) throw new ArgumentException("Unexpected barcode length.", "packageBarcodeString");
            _packageBarcodeString = packageBarcodeString;
            Version = PackageBarcodeVersion.SoldaTia;
            // Positions 1-2 hold the type; position 0 is not read here, and Version is set to
            // SoldaTia whatever that digit says.
            PackageBarcodeType = (PackageBarcodeType)int.Parse(packageBarcodeString.Substring(1, 2));
            var parser = new ConsignmentCodeParser();
            ConsignmentCode = parser.Parse(packageBarcodeString.Substring(3, 14));
            // The fixed-width fields drop leading zeros, so "000123" gives site 123.
            DestinationSiteCode = int.Parse(packageBarcodeString.Substring(17, 6));
            DestinationBoxNumber = int.Parse(packageBarcodeString.Substring(23, 3));
        }

        /// <summary>
        /// Builds a barcode from its parts and appends the Modulo103 checksum. Version is set to V2
        /// here, not SoldaTia, and it becomes the leading digit.
        /// </summary>
        public PackageBarcodeSoldaTia(PackageBarcodeType type, IConsignmentCode consignmentCode, int destinationSiteCode, int destinationBoxNumber)
        {
            Version = PackageBarcodeVersion.V2;
            PackageBarcodeType = type;
            ConsignmentCode = consignmentCode;
            DestinationSiteCode  = destinationSiteCode;
            DestinationBoxNumber = destinationBoxNumber;
            // d6 and d3 pad but do not cut, so a site above 999999 or a box above 999 lengthens
            // the string. Modulo103.Calculate throws ArgumentException if the result has odd
            // length or any non-digit, such as a minus sign.
            var formattedWithoutChecksum = string.Format("{0:d1}{1:d2}{2}{3:d6}{4:d3}", (int)Version, (int)PackageBarcodeType, consignmentCode.ToV2String(), destinationSiteCode, destinationBoxNumber);
            _packageBarcodeString = formattedWithoutChecksum + Modulo103.Calculate(formattedWithoutChecksum);
        }

        public bool IsChecksumValid()
        {
            string recalculatedChecksum = FormatWithRecalculatedChecksum();
            // The whole stored string must equal its first 26 characters plus their recalculated
            // checksum.
            return _packageBarcodeString.Equals(recalculatedChecksum);
        }

        public override string ToString()
        {
            return _packageBarcodeString;
        }

        public string ToDisplayString()
        {
            return _packageBarcodeString;
        }

        private string FormatWithoutChecksum()
        {
            return _packageBarcodeString.Substring(0, 26);
        }

        private string FormatWithRecalculatedChecksum()
        {
            string formattedWithoutChecksum = FormatWithoutChecksum();
            string checksum = Modulo103.Calculate(formattedWithoutChecksum);

            return formattedWithoutChecksum + checksum;
        }
    }
}
