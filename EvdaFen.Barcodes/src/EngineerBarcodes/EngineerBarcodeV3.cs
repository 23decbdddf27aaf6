/*
 * Builds and reads a 26-digit engineer barcode. ToString encodes site and box with
 * EngineerDataEncoding, pads company and person, appends four zeros, and puts the prefix and a
 * checksum of those 22 data digits in front. Parse and the public TryParse both run the private
 * TryParse, which strips '*', checks the length and digits, decodes positions 4-9 and reads
 * company and person, but never looks at the prefix or checksum. Validate runs the same parse and
 * then recomputes the checksum, so only Validate rejects a code with a wrong checksum.
 */
using System;
using System.Linq;

namespace EvdaFen.Barcodes.EngineerBarcodes
{
    /// <summary>
    /// Engineer barcode of 26 digits: prefix, checksum, six encoded site and box digits, a
    /// five-digit company, a seven-digit person and four zeros.
    /// </summary>
    public class EngineerBarcodeV3
    {
        /// <summary>
        /// ToString writes this prefix, but TryParse never compares it, so any two leading digits
        /// parse.
        /// </summary>
        private const string Prefix = "05";

        private readonly int _boxId;

        private readonly int _externalSiteId;

        /// <summary>
        /// The stored site is returned even above 9999, although ToString then writes site 0.
        /// </summary>
        [Obsolete("The ExternalSiteId/BoxId combination cannot support site codes with more than 4 digits.")]
        public int ExternalSiteId
        {
            get { return this._externalSiteId; }
        }

        [Obsolete("The ExternalSiteId/BoxId combination cannot support site codes with more than 4 digits.")]
        public int BoxId
        {
            get { return this._boxId; }
        }

        public int FieldCompanyId { get; private set; }

        public int FieldPersonId { get; private set; }

        public EngineerBarcodeV3(int externalSiteId, int boxId, int fieldCompanyId, int fieldPersonId)
        {
            if (externalSiteId < 0)
            {
                throw new ArgumentOutOfRangeException("externalSiteId", "Must be between non-negative");
            }

            // Site has no upper bound here; only ToString limits it to four digits.
            if (boxId < 0 || boxId > 99)
            {
                throw new ArgumentOutOfRangeException("boxId", "Must be between 0 and 99");
            }

            // The upper bounds match the D5 and D7 widths in ToString, so a valid company or
            // person never widens the code past 26 digits.
            if (fieldCompanyId <= 0 || fieldCompanyId > 99999)
            {
                throw new ArgumentOutOfRangeException("fieldCompanyId", "Must be between 1 and 99999");
            }

            if (fieldPersonId <= 0 || fieldPersonId > 9999999)
            {
                throw new ArgumentOutOfRangeException("fieldPersonId", "Must be between 1 and 9999999");
            }

            _externalSiteId = externalSiteId;
            _boxId = boxId;
            FieldCompanyId = fieldCompanyId;
            FieldPersonId = fieldPersonId;
        }

        public override string ToString()
        {
            // Sites above 9999 do not fit the encoding, so they are written as site 0, box 0.
            // Parsing such a code back gives site 0.
            string externalSiteBoxNumberData = _externalSiteId <= 9999
                                                   ? EngineerDataEncoding.Encode(_externalSiteId, _boxId)
                                                   : EngineerDataEncoding.Encode(0, 0);
            // Example: company 12 and person 345 give "00012" + "0000345" + "0000" after the six
            // encoded digits.
            string data = string.Format("{0}{1:D5}{2:D7}0000", externalSiteBoxNumberData, FieldCompanyId, FieldPersonId);
            // The checksum covers only the data, not the prefix.
            string checksum = Checksum.Calculate(data);
            return Prefix + checksum + data;
        }

        /// <summary>
        /// Parses the raw barcode data and returns the corresponding barcode.
        /// </summary>
        /// <exception cref="ArgumentException" />
        public static EngineerBarcodeV3 Parse(string barcodeData)
        {
            if (barcodeData == null)
            {
                throw new ArgumentNullException("barcodeData");
            }

            EngineerBarcodeV3 barcode;
            string errorMessage;
            // A null input is reported as ArgumentNullException above; every other failure becomes
            // an ArgumentException carrying TryParse's message.
            bool success = TryParse(barcodeData, out barcode, out errorMessage);
            if (!success)
            {
                throw new ArgumentException(errorMessage, "barcodeData");
            }

            return barcode;
        }

        public static bool TryParse(string barcodeData, out EngineerBarcodeV3 barcode)
        {
            string errorMessage;
            // The message is discarded; a null input returns false instead of throwing.
            return TryParse(barcodeData, out barcode, out errorMessage);
        }

        public static bool Validate(string barcodeData, out string errorMessage)
        {
            EngineerBarcodeV3 barcode;
            if (!TryParse(barcodeData, out barcode, out errorMessage))
            {
                return false;
            }

            // TryParse trimmed only its own copy, so the '*' are stripped again here; the length
            // check already passed, so both Substring calls stay in range.
            barcodeData = barcodeData.Trim(new[] { '*' });
            string actualChecksum = barcodeData.Substring(2, 2);
            // The checksum covers the 22 digits from position 4 to the end, including the trailing
            // zeros.
            string calculatedChecksum = Checksum.Calculate(barcodeData.Substring(4));
            if (actualChecksum != calculatedChecksum)
            {
                errorMessage = "barcodeData has an invalid checksum.";
                return false;
            }

            return true;
        }

        private static bool TryParse(string barcodeData, out EngineerBarcodeV3 barcode, out string errorMessage)
        {
            barcode = null;
            errorMessage = null;

            if (barcodeData == null)
            {
                errorMessage = "barcodeData cannot be null.";
                return false;
            }

            // Only leading and trailing '*' are removed, so "*0512...*" is accepted, while an '*'
            // inside the digits fails the digit check.
            barcodeData = barcodeData.Trim(new[] { '*' });

            if (barcodeData.Length != 26)
            {
                errorMessage = "barcodeData is not the expected length.";
                return false;
            }

            if (!barcodeData.All(char.IsDigit))
            {
                errorMessage = "barcodeData has contains non-numeric characters.";
                return false;
            }

            int externalSiteId;
            int boxId;
            // Digits 0-1 are the prefix and 2-3 the checksum, so the encoded site and box start at
            // position 4.
            if (!EngineerDataEncoding.TryDecode(barcodeData.Substring(4, 6), out externalSiteId, out boxId))
            {
                errorMessage = "barcodeData contains invalid data.";
                return false;
            }

            // Positions 22-25, the four zero digits, are never checked.
            int fieldCompanyId = int.Parse(barcodeData.Substring(10, 5));
            int fieldPersonId = int.Parse(barcodeData.Substring(15, 7));
            // Company is positions 10-14 and person 15-21. Zero is rejected here because the
            // constructor requires at least 1, so the call returns false rather than throwing.
            if (fieldCompanyId == 0 || fieldPersonId == 0)
            {
                errorMessage = "barcodeData contains invalid data.";
                return false;
            }

            // The constructor runs its range checks again on the decoded values.
            barcode = new EngineerBarcodeV3((short)externalSiteId, (short)boxId, fieldCompanyId, fieldPersonId);
            return true;
        }
    }
}
