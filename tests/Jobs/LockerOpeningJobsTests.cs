using System.Linq;
using EvdaFen.Tests.Host;
using Xunit;

namespace EvdaFen.Tests.Jobs
{
    /// <summary>
    /// Opening a rented locker, picking up a delivery, dropping off a return and reopening a locker,
    /// as a user drives them on the stand-in phone, against the mock API and the simulated locks
    /// of the host's config (doors 1, 3 and 5 of site 20507; each door shuts itself five seconds
    /// after it opens).
    /// </summary>
    [Collection("MockApi")]
    public class LockerOpeningJobsTests
    {
        /// <summary>How many posts to path the mock has answered with 200 so far.</summary>
        private static int Posted(string path)
        {
            return Mock.MockApiFixture.Server.LogEntries.Count(x => x.RequestMessage.Path == path && Equals(x.ResponseMessage.StatusCode, 200));
        }

        /// <summary>
        /// The rented-locker user opens door 5 with its key; the opening and the closing are sent
        /// as locker activity.
        /// </summary>
        [Fact]
        public void OpenMyLocker_OpensTheRentedDoor_AndSendsItsActivity()
        {
            var home = PhoneSession.Start("renteduser");
            var activityBefore = Posted("/sendAppLockerActivity");

            var doors = PhoneSession.Run(PhoneSession.Tap(home, "Open my locker"), "wait 8");
            var closed = PhoneSession.Run(PhoneSession.Tap(doors, "14792 - Door 5"), "wait 8");

            Assert.Contains("14792 - Door 5 · Door closed", closed);
            Assert.True(Posted("/sendAppLockerActivity") >= activityBefore + 2);
        }

        /// <summary>
        /// Standard branch: the engineer key opens the door holding the delivery, and the collected
        /// locker's state is sent once the door has shut.
        /// </summary>
        [Fact]
        public void PickUpMyDelivery_OpensTheDeliveryDoor_AndSendsTheLockerState()
        {
            var home = PhoneSession.Start("thin7050");
            var statesBefore = Posted("/locker-states");

            var found = PhoneSession.Run(PhoneSession.Tap(home, "Pick up my delivery"), "wait 8");
            var open = PhoneSession.Run(PhoneSession.Tap(found, "Find my items"), "wait 6");
            Assert.Contains("Locker bank 14792, door 1", open);

            Assert.Contains("Collection complete", PhoneSession.Run("wait 6", PhoneSession.Tap(open, "Continue"), "wait 1"));
            Assert.True(Posted("/locker-states") > statesBefore);
        }

        /// <summary>
        /// The carrier free-door key opens the locker available for dynamic use and the return is
        /// complete once the simulated door has closed itself; that locker can be reopened from
        /// help and support with the return key kept from the drop-off.
        /// </summary>
        [Fact]
        public void DropOffMyReturn_Completes_ThenReopenALockerReopensItsDoor()
        {
            var home = PhoneSession.Start("thin7050");
            var found = PhoneSession.Run(PhoneSession.Tap(home, "Drop off my return"), "wait 8");
            Assert.Contains("Lockers found", found);
            var open = PhoneSession.Run(PhoneSession.Tap(found, "Open a return door"), "wait 8");
            var done = PhoneSession.Run("wait 6", PhoneSession.Tap(open, "Continue"), "wait 1");
            Assert.Contains("Returns complete", done);
            home = PhoneSession.Run(PhoneSession.Tap(done, "toolbar: Home"), "wait 1");

            var help = PhoneSession.Run(PhoneSession.Tap(home, "Help and support"), "wait 1");
            var lockers = PhoneSession.Run(PhoneSession.Tap(help, "Reopen a locker"), "wait 8");
            var reopened = PhoneSession.Run(PhoneSession.Tap(lockers, "Reopen lockers"), "wait 6");

            Assert.Contains("Door 3 is open", reopened);
        }
    }
}
