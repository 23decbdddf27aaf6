using EvdaFen.Barcodes.LocationBarcodes;
using Xunit;

namespace EvdaFen.Tests.Basics
{
    /// <summary>
    /// Location barcodes, as a qrcodes URL and as a bare path.
    /// </summary>
    public class LocationBarcodeTests
    {
        [Fact]
        public void Url_GivesSiteDoorAndQuery()
        {
            // The version comes from the v2 segment, and the query is kept with its leading '?'.
            var parser = new LocationBarcodeParser("https://qrcodes.example/qr/location/v2/site/1234/door/5?src=app");

            Assert.Equal(2, parser.Version);
            Assert.Equal(1234, parser.Site());
            Assert.Equal(5, parser.Door());
            Assert.Equal("?src=app", parser.Query);
            // A barcode with no warehouse segment gives 0, not an exception.
            Assert.Equal(0, parser.Warehouse());

            // Segment names match whatever their case, and no URL prefix is needed.
            var upperCase = new LocationBarcodeParser("SITE/1234/DOOR/5");
            Assert.Equal(1234, upperCase.Site());
            Assert.Equal(5, upperCase.Door());
        }

        [Fact]
        public void BarePath_GivesShelfPositionAndTripWithoutBraces()
        {
            var shelf = new LocationBarcodeParser("warehouse/12/row/3/column/4/shelf/5");
            Assert.Equal(12, shelf.Warehouse());
            Assert.Equal(3, shelf.Row);
            Assert.Equal(4, shelf.Column);
            Assert.Equal(5, shelf.Shelf);

            // The braces around the trip value are stripped.
            Assert.Equal("AB-1", new LocationBarcodeParser("trip/{AB-1}").Trip());
        }
    }
}
