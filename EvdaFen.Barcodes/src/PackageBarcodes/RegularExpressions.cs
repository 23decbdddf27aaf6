using System.Text.RegularExpressions;

namespace EvdaFen.Barcodes.PackageBarcodes
{
    public static class RegularExpressions
    {
        public static readonly Regex ConsignmentCodeV1Regex = new Regex(@"^\d{12}$", RegexOptions.Compiled);
        public static readonly Regex ConsignmentCodeV2Regex = new Regex(@"^\d{14}$", RegexOptions.Compiled);
        /// <summary>
        /// Each pattern fixes the leading digit, which is also the version: 0 for V1, 1 for V2 and
        /// 2 for SoldaTia. The digit counts after it give the total lengths the constructors
        /// accept.
        /// </summary>
        public static readonly Regex PackageBarcodeV1Regex = new Regex(@"^0(\d{23}|\d{21})$", RegexOptions.Compiled);
        public static readonly Regex PackageBarcodeV2Regex = new Regex(@"^1(\d{25}|\d{27})$", RegexOptions.Compiled);
        public static readonly Regex PackageBarcodeSoldaTiaRegex = new Regex(@"^2(\d{27})$", RegexOptions.Compiled);
        /// <summary>
        /// Not anchored: it matches "id=PKG" anywhere in the text, in any case.
        /// </summary>
        public static readonly Regex PackageBarcode2dV1Regex = new Regex(@"\bid=PKG\b", RegexOptions.Compiled | RegexOptions.IgnoreCase);
    }
}
