using System.Linq;
using EvdaFen.Tests.Host;
using Xunit;

namespace EvdaFen.Tests.Jobs
{
    /// <summary>
    /// J9, J13 and J15 as a user drives them on the stand-in phone, signed in as thin7050 against
    /// the mock API and the simulated locks of the host's config.
    /// </summary>
    [Collection("MockApi")]
    public class ReturnsCollectionsJobsTests
    {
        /// <summary>
        /// The carrier free-door key opens the locker available for dynamic use; the return is
        /// complete once the simulated door has closed itself.
        /// </summary>
        [Fact]
        public void DropOffMyReturn_OpensAnAvailableLocker_ThenCompletes()
        {
            var home = PhoneSession.Start("thin7050");

            var found = PhoneSession.Run(PhoneSession.Tap(home, "Drop off my return"), "wait 8");
            Assert.Contains("Lockers found", found);

            var open = PhoneSession.Run(PhoneSession.Tap(found, "Open a return door"), "wait 8");
            Assert.Contains("(DoorOpenModal)", open);

            var done = PhoneSession.Run("wait 6", PhoneSession.Tap(open, "Continue"), "wait 1");
            Assert.Contains("Returns complete", done);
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
        /// A label chosen and sent to the user's own site is ordered.
        /// </summary>
        [Fact]
        public void OrderReturnLabels_PlacesTheOrder()
        {
            var home = PhoneSession.Start("thin7050");

            var list = PhoneSession.Run(PhoneSession.Tap(home, "Order return labels"), "wait 2");
            var location = PhoneSession.Run(PhoneSession.Tap(list, "Return labels - Sample"), PhoneSession.Tap(list, "Next"), "wait 2");
            var confirm = PhoneSession.Run(PhoneSession.Tap(location, "BB1973 Sampletown"), "wait 2");
            Assert.Contains("Qty · 75", confirm);

            Assert.Contains("(OrderComplete)", PhoneSession.Run(PhoneSession.Tap(confirm, "Place order"), "wait 3"));
        }
    }
}
