using EvdaFen.Tests.Host;
using Xunit;

namespace EvdaFen.Tests.Jobs
{
    /// <summary>
    /// Collection with a collection code, signed out (the one-time access button of the
    /// sign-in page that the shipped config's OneTimeAccessOn setting shows) and job-based (the signed-in pick-up
    /// flow of a company in mixed job-based mode, for a user with no deliveries). The shipped
    /// config serves the code's deliveries and a simulated lock whose engineer key is the hash of
    /// the company code, the collection code and its lock id.
    /// </summary>
    [Collection("MockApi")]
    public class CollectionCodeJobsTests
    {
        /// <summary>
        /// The job-based collection opens the door holding the code's delivery; an opening stopped on
        /// the way and searched again still opens it.
        /// </summary>
        [Fact]
        public void JobBased_TheCodeOpensItsDoor_AlsoAfterAStoppedOpening()
        {
            var home = PhoneSession.Start("nodeliveries");

            var prompt = PhoneSession.Run(PhoneSession.Tap(home, "Pick up my delivery"), "wait 2");
            Assert.Contains("Do you have a collection code?", prompt);
            var details = PhoneSession.Run(PhoneSession.Tap(prompt, "[Yes]"), "wait 1");
            Assert.Contains("Entry \"OFH\" (Company code)", details);
            var typed = PhoneSession.Run(PhoneSession.Type(details, "(Collection code)", "24123456"));
            var found = PhoneSession.Run(PhoneSession.Tap(typed, "[Continue]"), "wait 4");
            Assert.Contains("(DeliveryDetailsFoundPage)", found);
            Assert.Contains("Your items are in door:", found);

            // The stored door leads the search straight to the lock; it is stopped while opening.
            var opening = PhoneSession.Run(PhoneSession.Tap(found, "[Open locker]"));
            var stopped = PhoneSession.Run(PhoneSession.Tap(opening, "[Stop opening]"), "wait 1");
            Assert.Contains("(NoDoorsFoundPage)", stopped);
            var open = PhoneSession.Run(PhoneSession.Tap(stopped, "[Search again]"), "wait 12");
            Assert.Contains("Door 7 is open", open);

            var complete = PhoneSession.Run("wait 6", PhoneSession.Tap(open, "[Continue]"), "wait 2");
            Assert.Contains("Collection complete", complete);
        }

        /// <summary>
        /// Signed out, a code without a delivery is refused and the right one finds the delivery's
        /// door; signing in from that sign-in page then reaches the home page.
        /// </summary>
        [Fact]
        public void SignedOut_TheCodeFindsItsDelivery_AndThatSignInPageSignsIn()
        {
            var signIn = PhoneSession.Start();
            Assert.Contains("(OTASignInPage)", signIn);

            var details = PhoneSession.Run(PhoneSession.Tap(signIn, "[One-time access]"));
            details = PhoneSession.Run(PhoneSession.Type(details, "(Company code)", "ofh"), PhoneSession.Type(details, "(Collection code)", "2412345"));
            var refused = PhoneSession.Run(PhoneSession.Tap(details, "[Continue]"), "wait 4");
            Assert.Contains("No delivery was found for these details.", refused);
            var typed = PhoneSession.Run(PhoneSession.Type(refused, "(Collection code)", "24123456"));
            var found = PhoneSession.Run(PhoneSession.Tap(typed, "[Continue]"), "wait 4");
            Assert.Contains("Your items are in door:", found);

            var entry = PhoneSession.Run(PhoneSession.Tap(found, "[Cancel]"), "wait 1");
            var signInAgain = PhoneSession.Run(PhoneSession.Tap(entry, "[Cancel]"), "wait 2");
            Assert.Contains("(HomePage)", PhoneSession.SignIn(signInAgain, "thin7050"));
        }
    }
}
