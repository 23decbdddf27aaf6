/*
 * Picks a package barcode class by testing the trimmed input against format patterns in a fixed
 * order: V1, V2, SoldaTia, then the 2D form. It constructs the first one that matches. Parse and
 * ParseV2 wrap the Try methods, turning null into ArgumentNullException and no match into
 * ArgumentException. TryParseV2 accepts only the 2D form.
 */
using System;
using EvdaFen.Barcodes.Checksums;

namespace EvdaFen.Barcodes.PackageBarcodes
{
    public class PackageBarcodeParser : IPackageBarcodeParser
    {
        public IPackageBarcode Parse(string packageBarcodeString)
        {
            if (packageBarcodeString == null) throw new ArgumentNullException("packageBarcodeString");

            IPackageBarcode result;
            if (!TryParse(packageBarcodeString, out result)) throw new ArgumentException(String.Format("Unable to parse a package barcode from the supplied value '{0}'.", packageBarcodeString));

            return result;
        }

        public bool TryParse(string packageBarcodeString, out IPackageBarcode result)
        {
            result = null;

            if (packageBarcodeString != null)
            {
                // Trimming matters because the numeric patterns are anchored at both ends.
                packageBarcodeString = packageBarcodeString.Trim();

                // The numeric patterns each require a different first digit and exactly the
                // lengths their constructors accept, so at most one matches and its constructor's
                // length check passes.
                if (RegularExpressions.PackageBarcodeV1Regex.IsMatch(packageBarcodeString))
                {
                    result = new PackageBarcodeV1(packageBarcodeString);
                    return true;
                }

                if (RegularExpressions.PackageBarcodeV2Regex.IsMatch(packageBarcodeString))
                {
                    result = new PackageBarcodeV2(packageBarcodeString);
                    return true;
                }

                if (RegularExpressions.PackageBarcodeSoldaTiaRegex.IsMatch(packageBarcodeString))
                {
                    result = new PackageBarcodeSoldaTia(packageBarcodeString);
                    return true;
                }

                // This pattern is not anchored, so any text containing the word "id=PKG" in any
                // case matches, which is why it is tried last.
                if (RegularExpressions.PackageBarcode2dV1Regex.IsMatch(packageBarcodeString))
                {
                    result = new PackageBarcode2dV1(packageBarcodeString);
                    return true;
                }
            }

            return false;
        }

        public IPackageBarcodeV2 ParseV2(string packageBarcodeV2String)
        {
            if (packageBarcodeV2String == null) throw new ArgumentNullException("packageBarcodeString");

            IPackageBarcodeV2 result;
            if (!TryParseV2(packageBarcodeV2String, out result)) throw new ArgumentException(String.Format("Unable to parse a package barcode from the supplied value '{0}'.", packageBarcodeV2String));

            return result;
        }

        public bool TryParseV2(string packageBarcodeV2String, out IPackageBarcodeV2 result)
        {
            result = null;

            // Unlike TryParse, the input is not trimmed before it is matched and handed to
            // PackageBarcode2dV1.
            if (packageBarcodeV2String == null || !RegularExpressions.PackageBarcode2dV1Regex.IsMatch(packageBarcodeV2String))
            {
                return false;
            }

            result = new PackageBarcode2dV1(packageBarcodeV2String);
            return true;
        }
    }
}
