using System.Linq;
using EvdaFen.Tests.Host;
using Xunit;

namespace EvdaFen.Tests.Jobs
{
    /// <summary>
    /// Verify collections, verify returns and return labels as a user drives them on the stand-in
    /// phone, signed in as thin7050 against the mock API and the simulated locks of the host's
    /// config.
    /// </summary>
    [Collection("MockApi")]
    public class ReturnsCollectionsJobsTests
    {
        /// <summary>
        /// A verified return placed in a locker: once the door has shut and the return is done,
        /// its items go to the API with their condition and serial number, and nothing is left
        /// unsent.
        /// </summary>
        [Fact]
        public void VerifyReturns_PlacedInALocker_SendsTheItems()
        {
            var home = PhoneSession.Start("thin7050");

            var page = PhoneSession.Run(PhoneSession.Tap(home, "Verify returns"), "wait 1");
            var scanned = PhoneSession.Run(PhoneSession.Tap(page, "[Scan item]"), "scan 0210123456789012147900", "wait 1");
            var details = PhoneSession.Run(PhoneSession.Tap(scanned, "- 123456789012"), "wait 1");
            PhoneSession.Run(PhoneSession.Type(details, "(No data)", "SN-778899"), PhoneSession.Pick(details, "Picker", "Waste"));
            var verified = PhoneSession.Run(PhoneSession.Tap(details, "[OK]"), "wait 1");
            var found = PhoneSession.Run(PhoneSession.Tap(verified, "Place in locker now"), "wait 8");
            var open = PhoneSession.Run(PhoneSession.Tap(found, "Open a return door"), "wait 8");
            var done = PhoneSession.Run("wait 6", PhoneSession.Tap(open, "Continue"), "wait 1");
            var confirm = PhoneSession.Run(PhoneSession.Tap(done, "[Done]"), "wait 1");
            Assert.Contains("Submit 1 return item?", confirm);
            var sent = PhoneSession.Run(PhoneSession.Tap(confirm, "[Yes]"), "wait 2");

            var body = Mock.MockApiFixture.Server.LogEntries.Last(x => x.RequestMessage.Path == "/returnconditioning").RequestMessage.Body;
            Assert.Contains("\"SerialNumber\":\"SN-778899\"", body);
            Assert.Contains("\"Description\":\"Waste\"", body);
            Assert.DoesNotContain("Some data has not been sent yet", PhoneSession.Run(PhoneSession.Tap(sent, "[OK]"), "wait 1"));
        }

        /// <summary>
        /// Scanned package barcodes are listed by consignment code, a repeat is not listed twice,
        /// and submitting sends them and empties the list.
        /// </summary>
        [Fact]
        public void VerifyCollections_ScannedItemsAreSubmitted()
        {
            var home = PhoneSession.Start("thin7050");

            var page = PhoneSession.Run(PhoneSession.Tap(home, "Verify collections"));
            PhoneSession.Run(PhoneSession.Tap(page, "Scan items"), "scan 020012345678901212340038", "scan 1209810011234567890123456789");
            var scanned = PhoneSession.Run("scan 020012345678901212340038", "wait 1");
            Assert.Single(scanned.Split('\n'), x => x.Contains("- 123456789012"));
            Assert.Contains("- 10011234567890", scanned);

            var confirm = PhoneSession.Run(PhoneSession.Tap(scanned, "Submit"), "wait 1");
            Assert.Contains("Submit 2 collected items?", confirm);
            Assert.Contains("Collection complete", PhoneSession.Run(PhoneSession.Tap(confirm, "Yes"), "wait 2"));
        }

        /// <summary>
        /// Next waits for a label; a label chosen and sent to the user's own site is ordered.
        /// </summary>
        [Fact]
        public void OrderReturnLabels_PlacesTheOrder()
        {
            var home = PhoneSession.Start("thin7050");

            var list = PhoneSession.Run(PhoneSession.Tap(home, "Order return labels"), "wait 2");
            Assert.Contains("[Next] (disabled)", list);
            var location = PhoneSession.Run(PhoneSession.Tap(list, "Return labels - Sample"), PhoneSession.Tap(list, "Next"), "wait 2");
            var confirm = PhoneSession.Run(PhoneSession.Tap(location, "BB1973 Sampletown"), "wait 2");
            Assert.Contains("Qty · 75", confirm);

            Assert.Contains("(OrderComplete)", PhoneSession.Run(PhoneSession.Tap(confirm, "Place order"), "wait 3"));
        }
    }
}
