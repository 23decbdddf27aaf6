using System;
using System.Collections.Generic;
using EvdaFen.Enums;

namespace EvdaFen.Barcodes.PackageBarcodes
{
    /// <summary>
    /// 2D package code: key=value fields joined by '&amp;', optionally after a URL and '?', one of
    /// them "id=PKG". Keys, in any case: t (type), cc (consignment code), fp (field person),
    /// job (job code), ref (customer reference), ds, rs and os (delivery, return and originating
    /// site). t and cc are required; the others may be left out.
    /// </summary>
    public class PackageBarcode2dV1 : IPackageBarcodeV2, IPackageBarcode
    {
        public IConsignmentCode ConsignmentCode { get; private set; }

        public int? DeliverySiteId { get; private set; }

        public int? ReturnSiteId { get; private set; }

        public int? OriginatingSiteId { get; private set; }

        public DeliveryItemType DeliveryItemType => PackageBarcodeType.AsDeliveryItemType();

        public PackageBarcodeVersion Version { get; private set; }

        public PackageBarcodeType PackageBarcodeType { get; private set; }

        /// <summary>
        /// 0 when the code names no field person.
        /// </summary>
        public int FieldPersonId { get; private set; }

        public string JobCode { get; private set; }

        public string CustomerReference { get; private set; }

        private readonly string _packageBarcodeString;

        public PackageBarcode2dV1(string packageBarcodeString)
        {
            if (packageBarcodeString == null) throw new ArgumentNullException("packageBarcodeString");
            if (!RegularExpressions.PackageBarcode2dV1Regex.IsMatch(packageBarcodeString)) throw new ArgumentException("The value holds no id=PKG field.", "packageBarcodeString");

            _packageBarcodeString = packageBarcodeString;
            Version = PackageBarcodeVersion.TwoDimensionalV1;

            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in packageBarcodeString.Split(new[] { '&', '?' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int separator = pair.IndexOf('=');
                if (separator > 0)
                {
                    fields[pair.Substring(0, separator).Trim()] = Uri.UnescapeDataString(pair.Substring(separator + 1).Trim());
                }
            }

            string value;
            if (!fields.TryGetValue("t", out value) || !fields.ContainsKey("cc")) throw new ArgumentException("A 2D package code needs its t and cc fields.", "packageBarcodeString");
            PackageBarcodeType = (PackageBarcodeType)int.Parse(value);
            ConsignmentCode = new ConsignmentCodeParser().Parse(fields["cc"]);
            FieldPersonId = fields.TryGetValue("fp", out value) ? int.Parse(value) : 0;
            JobCode = fields.TryGetValue("job", out value) ? value : null;
            CustomerReference = fields.TryGetValue("ref", out value) ? value : null;
            DeliverySiteId = fields.TryGetValue("ds", out value) ? int.Parse(value) : (int?)null;
            ReturnSiteId = fields.TryGetValue("rs", out value) ? int.Parse(value) : (int?)null;
            OriginatingSiteId = fields.TryGetValue("os", out value) ? int.Parse(value) : (int?)null;
        }

        /// <summary>
        /// A 2D code carries its own error correction and no checksum field, so, as with the 1D
        /// layouts printed without a checksum, there is nothing to recompute and this returns true.
        /// </summary>
        public bool IsChecksumValid()
        {
            return true;
        }

        public override string ToString()
        {
            return _packageBarcodeString;
        }

        public string ToDisplayString()
        {
            return _packageBarcodeString;
        }
    }
}
