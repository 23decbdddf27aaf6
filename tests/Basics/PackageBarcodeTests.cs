using EvdaFen.Barcodes.PackageBarcodes;
using EvdaFen.Enums;
using Xunit;

namespace EvdaFen.Tests.Basics
{
    /// <summary>
    /// Each package barcode layout through PackageBarcodeParser, as the app's barcode capture
    /// uses it. The checksums were worked out by hand from the Modulo103 rule.
    /// </summary>
    public class PackageBarcodeTests
    {
        /// <summary>
        /// xUnit makes a new test class instance for each test, so each test gets its own parser.
        /// </summary>
        private readonly PackageBarcodeParser _parser = new PackageBarcodeParser();

        [Fact]
        public void V1_WithChecksum_GivesConsignmentCodeAndSite()
        {
            // The surrounding spaces are trimmed before parsing.
            var barcode = _parser.Parse(" 020012345678901212340038 ");

            Assert.IsType<PackageBarcodeV1>(barcode);
            Assert.Equal(PackageBarcodeVersion.V1, barcode.Version);
            Assert.Equal(PackageBarcodeType.FieldSupportDelivery, barcode.PackageBarcodeType);
            Assert.Equal("123456789012", barcode.ConsignmentCode.ToString());
            Assert.Equal(1234, barcode.DeliverySiteId);
            Assert.True(barcode.IsChecksumValid());
        }

        [Fact]
        public void V2_WithChecksum_GivesFieldPersonAndPrintsWithoutChecksum()
        {
            // This is a 28-character V2 barcode. ToString leaves out its two checksum digits and
            // gives 26 characters.
            var barcode = (IPackageBarcodeV2)_parser.Parse("1209810011234567890123456789");

            Assert.IsType<PackageBarcodeV2>(barcode);
            Assert.Equal("10011234567890", barcode.ConsignmentCode.ToString());
            Assert.Equal(123456789, barcode.FieldPersonId);
            Assert.True(barcode.IsChecksumValid());
            Assert.Equal("12010011234567890123456789", barcode.ToString());

            // Built from its parts it is the same barcode, without the checksum.
            var built = new PackageBarcodeV2(PackageBarcodeType.FieldSupportDelivery, barcode.ConsignmentCode, 123456789);
            // ToDisplayString on the barcode built from its parts gives the same checksum digits,
            // so the checksum is computed from the parts.
            Assert.Equal("1209810011234567890123456789", built.ToDisplayString());
        }

        [Fact]
        public void SoldaTia_GivesDestinationSiteAndBox()
        {
            var barcode = (IPackageBarcodeSoldaTia)_parser.Parse("2201001123456789000123400701");

            Assert.Equal(PackageBarcodeVersion.SoldaTia, barcode.Version);
            Assert.Equal("10011234567890", barcode.ConsignmentCode.ToString());
            Assert.Equal(1234, barcode.DestinationSiteCode);
            Assert.Equal(7, barcode.DestinationBoxNumber);
            Assert.True(barcode.IsChecksumValid());
        }

        [Fact]
        public void TwoD_ReadsItsFields_AndParseV2TakesOnlyTwoD()
        {
            var text = "https://labels.example/p?id=PKG&t=21&cc=10011234567890&fp=4567&job=JOB%2012&rs=88";
            var barcode = _parser.ParseV2(text);

            // Parse also accepts URL text and returns the 2D type.
            Assert.Same(typeof(PackageBarcode2dV1), _parser.Parse(text).GetType());
            Assert.Equal(DeliveryItemType.Return, barcode.DeliveryItemType);
            Assert.Equal("10011234567890", barcode.ConsignmentCode.ToString());
            Assert.Equal(4567, barcode.FieldPersonId);
            // Query values are URL-decoded: "JOB%2012" becomes "JOB 12".
            Assert.Equal("JOB 12", barcode.JobCode);
            Assert.Equal(88, barcode.ReturnSiteId);
            // With no delivery site parameter in the URL, DeliverySiteId is null rather than 0.
            Assert.Null(barcode.DeliverySiteId);

            IPackageBarcodeV2 notTwoD;
            // The V2 parse takes only 2D barcodes, so the linear V2 text is refused.
            Assert.False(_parser.TryParseV2("1209810011234567890123456789", out notTwoD));
        }

        /// <summary>
        /// Each barcode is a valid one from above with its checksum digit changed. Parse still
        /// succeeds; only IsChecksumValid reports the mismatch.
        /// </summary>
        [Theory]
        [InlineData("020012345678901212340039")]
        [InlineData("1209910011234567890123456789")]
        [InlineData("2201001123456789000123400702")]
        public void WrongChecksum_IsRefused(string barcode)
        {
            Assert.False(_parser.Parse(barcode).IsChecksumValid());
        }

        [Fact]
        public void UnknownLayout_IsNotParsed()
        {
            IPackageBarcode result;
            // An unknown leading digit makes TryParse return false, while Parse throws
            // ArgumentException for input too short for any layout.
            Assert.False(_parser.TryParse("3201001123456789000123400701", out result));
            Assert.Throws<System.ArgumentException>(() => _parser.Parse("12345"));
        }
    }
}
