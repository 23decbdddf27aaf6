/*
 * Converts a site of up to four digits and a box of up to two into six scrambled digits and back.
 * Encode pads the values to "SSSSBB". Each output digit takes the source digit at 1-based index
 * |position|, adds position and wraps into 0–9. TryDecode takes each encoded digit, subtracts the
 * same offset and puts site and door back in order, so its index and offset pairs must mirror
 * Encode's.
 */
using System;
using System.Globalization;
using System.Linq;

namespace EvdaFen.Barcodes.EngineerBarcodes
{
    public static class EngineerDataEncoding
    {
        public static bool TryDecode(string encodedEngineerData, out int siteExternalId, out int doorNumber)
        {
            siteExternalId = 0;
            doorNumber = 0;

            if (encodedEngineerData == null)
            {
                return false;
            }

            if (encodedEngineerData.Length != 6)
            {
                return false;
            }

            if (!encodedEngineerData.All(char.IsDigit))
            {
                return false;
            }

            // Example: "602080" decodes as 2-1, 0+2, 6-3 and 8-4 for site "1234", and 0+5 and 0+6
            // for door "56".
            string site = GetReverseBarcodeCharacter(encodedEngineerData, 2, 1)
                + GetReverseBarcodeCharacter(encodedEngineerData, 3, -2)
                + GetReverseBarcodeCharacter(encodedEngineerData, 0, 3)
                + GetReverseBarcodeCharacter(encodedEngineerData, 4, 4);
            string door = GetReverseBarcodeCharacter(encodedEngineerData, 5, -5) + GetReverseBarcodeCharacter(encodedEngineerData, 1, -6);

            // Every piece is a single digit, so both parses succeed.
            siteExternalId = int.Parse(site);
            doorNumber = int.Parse(door);
            return true;
        }

        /// <summary>
        /// Encodes a site and box in to the encoded six digit format used by 05x barcodes.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException" />
        public static string Encode(int externalSiteId, int boxId)
        {
            // Limit site ID to 4 digits
            if (externalSiteId < 0 || externalSiteId > 9999)
            {
                throw new ArgumentOutOfRangeException("externalSiteId", "Must be between 0 and 9999");
            }
            if (boxId < 0 || boxId > 99)
            {
                throw new ArgumentOutOfRangeException("boxId", "Must be between 0 and 99");
            }

            // Zero padding keeps the layout fixed; for example, site 7 and box 3 give "000703".
            string data = String.Format("{0:d4}{1:d2}", externalSiteId, boxId);
            // Example: "123456" becomes 3+3, 6-6, 1+1, 2-2, 4+4 and 5-5, which is "602080".
            return GetBarcodeCharacter(data, 3) +
                   GetBarcodeCharacter(data, -6) +
                   GetBarcodeCharacter(data, 1) +
                   GetBarcodeCharacter(data, -2) +
                   GetBarcodeCharacter(data, 4) +
                   GetBarcodeCharacter(data, -5);
        }

        private static string GetBarcodeCharacter(string engineerData, int position)
        {
            if (Math.Abs(position) > engineerData.Length)
            {
                throw new ArgumentOutOfRangeException("position", "Absolute size must be less than length of engineerData");
            }

            // Subtract char 0 to convert the char to a number,
            // add the position (for barcode character offset)
            // then modulo with 10 for the sequential single-digit sequence
            int result = ((engineerData[Math.Abs(position) - 1] - '0') + position) % 10;
            // The C# remainder keeps the sign of the dividend, so digit 3 with position -6 gives
            // -3, which becomes 7.
            if (result < 0)
            {
                result += 10;
            }

            return result.ToString(CultureInfo.InvariantCulture);
        }

        private static string GetReverseBarcodeCharacter(string encodedEngineerData, int encodedPosition, int position)
        {
            // TryDecode has already required six characters and uses only indexes 0 to 5, so it
            // never gets the empty string.
            if (encodedPosition < encodedEngineerData.Length)
            {
                int result = (encodedEngineerData[encodedPosition] - '0' - position) % 10;
                if (result < 0)
                {
                    result += 10;
                }
                return result.ToString(CultureInfo.InvariantCulture);
            }
            return string.Empty;
        }
    }
}
