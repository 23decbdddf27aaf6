using System.Linq;
using Autofac;
using EvdaFen.Konnect.Core.Storage;
using EvdaFen.SelfServe.App.Features.TestCard;
using EvdaFen.Tests.Host;
using Xunit;
using AppClass = EvdaFen.SelfServe.App.App;

namespace EvdaFen.Tests.Jobs
{
    /// <summary>
    /// The test card as a tester drives it on the stand-in phone, signed in as thin7050.
    /// </summary>
    [Collection("MockApi")]
    public class TestCardJobsTests
    {
        private const string FreeDoorKey = "A0A1A2A3A4A5A6A7A8A9AAABACADAEAF";
        private const string EngineerKey = "B0B1B2B3B4B5B6B7B8B9BABBBCBDBEBF";

        /// <summary>
        /// Lock setup lists the simulator's locks; the QA page of the one the app holds keys for
        /// sets up its door with the tester's keys, and the free door key then opens it. The scan
        /// spike lists a scanned package barcode and its OK returns home. The OTA collection demo
        /// walks on from the door left open to the collection's end and the sign-in page.
        /// </summary>
        [Fact]
        public void LockSetupAndQa_SetUpAndOpenADoor_AndTheScanSpikeListsAScan()
        {
            var home = PhoneSession.Start("thin7050");
            // The tester's secondary keys, as a QA phone holds them in its storage.
            AppClass.Container.Resolve<IStorage>().SaveObject("secondaryKeys.json", new[]
            {
                new SecondaryKey { Type = SecondaryKeyType.FreeDoor, Name = "Free door", Key = FreeDoorKey },
                new SecondaryKey { Type = SecondaryKeyType.Engineer, Name = "Engineer", Key = EngineerKey }
            });
            var testCard = PhoneSession.Run(PhoneSession.Tap(home, "Test Card"), "wait 1");

            var setup = PhoneSession.Run(PhoneSession.Tap(testCard, "[Scan For Locks]"), "wait 1");
            var locks = PhoneSession.Run(PhoneSession.Tap(setup, "[Scan]"), "wait 11");
            Assert.Contains("4 lock(s) found", locks);
            var qa = PhoneSession.Run(PhoneSession.Tap(locks, "(Simulator test lock)"), "wait 1");
            Assert.Contains("(LockPageQa)", qa);
            PhoneSession.Run(PhoneSession.Tap(qa, "Init. Door (Large)"), "wait 4");
            var opened = PhoneSession.Run(PhoneSession.Tap(qa, "[Open Lock - Free Door Key]"), "wait 4");
            Assert.Contains("CheckDoorStatus", opened);

            var demos = PhoneSession.Run("back", "back", PhoneSession.Tap(testCard, "[UI Demos]"), "wait 1");
            var spike = PhoneSession.Run(PhoneSession.Tap(demos, "[Scan Spike]"), "wait 1");
            var scanned = PhoneSession.Run(PhoneSession.Tap(spike, "[Scan]"), "scan 1209810011234567890123456789", "wait 1");
            Assert.Contains("- 10011234567890", scanned);
            var homeAgain = PhoneSession.Run(PhoneSession.Tap(scanned, "[OK]"), "wait 1");
            Assert.Contains("(HomePage)", homeAgain);

            var demo = PhoneSession.Run(PhoneSession.Tap(homeAgain, "Test Card"), "wait 1");
            demo = PhoneSession.Run(PhoneSession.Tap(demo, "[UI Demos]"), "wait 1");
            foreach (var (button, next) in new[]
            {
                ("[OTA Collection Demo]", "(AddCollectionDetailsPage)"), ("[Continue]", "No delivery was found"),
                ("[Continue]", "(RetrieveDeliveryDetailsErrorPage)"), ("[Open locker]", "(DeliveryDetailsFoundPage)"),
                ("[Open locker]", "(BluetoothIsNotAvailablePage)"), ("[Continue]", "(DoorOpenPage)"),
                ("[Continue]", "(DoorStillOpenPage)"), ("[Continue]", "Collection complete"), ("[Done]", "SignInPage)")
            })
            {
                PhoneSession.Run(PhoneSession.Tap(demo, button));
                demo = PhoneSession.WaitFor(next);
                Assert.Contains(next, demo);
            }
        }
    }
}
