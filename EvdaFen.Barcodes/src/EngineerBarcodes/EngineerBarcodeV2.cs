/*
 * Represents a ten-digit engineer barcode made of the fixed "05", a two-digit checksum and six
 * digits that encode a site and a box. ToString encodes the two values with EngineerDataEncoding,
 * checksums the result with Checksum and joins the three parts. Parsing runs through the private
 * TryParse, which strips '*', checks length and digits, and decodes characters 4 to 9. Parse and
 * the public TryParse wrap it, and only Validate goes on to compare the stored checksum.
 */
using System;
using System.Linq;

namespace EvdaFen.Barcodes.EngineerBarcodes
{
    public class EngineerBarcodeV2
    {
        private const string Prefix = "05";

        public short ExternalSiteId { get; private set; }

        public short BoxId { get; private set; }

        public EngineerBarcodeV2(short externalSiteId, short boxId)
        {
            // The site must be 1 to 9999 and the box 0 to 99, matching the four- and two-digit
            // fields that Encode formats.
            if (externalSiteId <= 0 || externalSiteId > 9999)
            {
                throw new ArgumentOutOfRangeException("externalSiteId", "Must be between 1 and 9999");
            }
            if (boxId < 0 || boxId > 99)
            {
                throw new ArgumentOutOfRangeException("boxId", "Must be between 0 and 99");
            }

            ExternalSiteId = externalSiteId;
            BoxId = boxId;
        }

        public override string ToString()
        {
            string data = EngineerDataEncoding.Encode(ExternalSiteId, BoxId);
            string checksum = Checksum.Calculate(data);
            // For example, site 1234 and box 56 encode to "602080", so the result is "05", then
            // that data's checksum, then "602080".
            return Prefix + checksum + data;
        }

        /// <summary>
        /// Parses the raw barcode data and returns the corresponding barcode.
        /// </summary>
        /// <exception cref="ArgumentException" />
        public static EngineerBarcodeV2 Parse(string barcodeData)
        {
            if (barcodeData == null)
            {
                throw new ArgumentNullException("barcodeData");
            }

            EngineerBarcodeV2 barcode;
            string errorMessage;
            bool success = TryParse(barcodeData, out barcode, out errorMessage);
            if (!success)
            {
                // The message from the private TryParse becomes the exception text.
                throw new ArgumentException(errorMessage, "barcodeData");
            }

            return barcode;
        }

        public static bool TryParse(string barcodeData, out EngineerBarcodeV2 barcode)
        {
            string errorMessage;
            return TryParse(barcodeData, out barcode, out errorMessage);
        }

        public static bool Validate(string barcodeData, out string errorMessage)
        {
            EngineerBarcodeV2 barcode;
            if (!TryParse(barcodeData, out barcode, out errorMessage))
            {
                return false;
            }

            // TryParse trimmed only its own copy, so the stars are removed again here before
            // slicing.
            barcodeData = barcodeData.Trim(new[] { '*' });
            string actualChecksum = barcodeData.Substring(2, 2);
            // A 26-digit input is checksummed over everything after position 4, and a 10-digit one
            // over its six encoded digits. An 11-character input keeps its extra character here,
            // but Substring(4, 6) still reads the same six digits.
            string calculatedChecksum = Checksum.Calculate(barcodeData.Length == 26 ? barcodeData.Substring(4) : barcodeData.Substring(4, 6));
            if (actualChecksum != calculatedChecksum)
            {
                errorMessage = "barcodeData has an invalid checksum.";
                return false;
            }

            return true;
        }

        private static bool TryParse(string barcodeData, out EngineerBarcodeV2 barcode, out string errorMessage)
        {
            barcode = null;
            errorMessage = null;

            if (barcodeData == null)
            {
                errorMessage = "barcodeData cannot be null.";
                return false;
            }

            barcodeData = barcodeData.Trim(new[] { '*' });

            // Drop an extra character added after the 10 digits
            if (barcodeData.Length == 11)
            {
                barcodeData = barcodeData.Substring(0, 10);
            }

            if (barcodeData.Length != 10 && barcodeData.Length != 26)
            {
                errorMessage = "barcodeData is not the expected length.";
                return false;
            }

            if (!barcodeData.All(char.IsDigit))
            {
                errorMessage = "barcodeData contains non-numeric characters.";
                return false;
            }

            int externalSiteId;
            int boxId;
            // Only the six encoded digits are decoded; the prefix and checksum digits are not
            // checked here.
            if (!EngineerDataEncoding.TryDecode(barcodeData.Substring(4, 6), out externalSiteId, out boxId))
            {
                errorMessage = "barcodeData contains invalid data.";
                return false;
            }

            // Decoding yields at most four and two digits, so both casts to short keep the value.
            barcode = new EngineerBarcodeV2((short)externalSiteId, (short)boxId);
            return true;
        }
    }
}
