using EvdaFen.Barcodes.EngineerBarcodes;
using Xunit;

namespace EvdaFen.Tests.Basics
{
    /// <summary>
    /// Engineer barcodes, built, parsed back and validated. The expected strings were worked
    /// out by hand from the encoding and checksum rules.
    /// </summary>
    public class EngineerBarcodeTests
    {
        [Fact]
        public void V2_BuildParseValidate()
        {
            var text = new EngineerBarcodeV2(42, 7).ToString();
            Assert.Equal("0528711865", text);

            // Parse also accepts the text wrapped in '*' delimiters.
            var parsed = EngineerBarcodeV2.Parse("*" + text + "*");
            Assert.Equal(42, parsed.ExternalSiteId);
            Assert.Equal(7, parsed.BoxId);

            string error;
            Assert.True(EngineerBarcodeV2.Validate(text, out error));
            // The same text with one digit changed fails on its checksum, and the error says so.
            Assert.False(EngineerBarcodeV2.Validate("0529711865", out error));
            Assert.Equal("barcodeData has an invalid checksum.", error);
        }

        [Fact]
        public void V3_BuildParseValidate()
        {
            var text = new EngineerBarcodeV3(42, 7, 12, 345).ToString();
            Assert.Equal("05397118650001200003450000", text);

            var parsed = EngineerBarcodeV3.Parse(text);
            Assert.Equal(12, parsed.FieldCompanyId);
            Assert.Equal(345, parsed.FieldPersonId);
#pragma warning disable CS0618
            Assert.Equal(42, parsed.ExternalSiteId);
            Assert.Equal(7, parsed.BoxId);
#pragma warning restore CS0618

            string error;
            Assert.True(EngineerBarcodeV3.Validate(text, out error));
            Assert.False(EngineerBarcodeV3.Validate("05397118650001200003450001", out error));
            Assert.False(EngineerBarcodeV3.Validate("0539711865000120000345000", out error));
            Assert.Equal("barcodeData is not the expected length.", error);
            // A changed digit makes TryParse return false rather than throw.
            Assert.False(EngineerBarcodeV3.TryParse("05397118650000000003450000", out parsed));
        }
    }
}
