/*
 * Tests locker search and the returns spinner against fakes. PotentialLockers builds a
 * LockerSearchService whose controller carries user ids, whose fast cache holds the given site
 * data, and whose key service returns one carrier free-door key. It then asks for locks 5 and 7
 * and returns the ids the service offers. The sleep test subscribes two spinner view models to one
 * messaging center, takes one away with OnDisappearing, sends Sleep, and checks which manager got
 * StopOpening.
 */
using System.Collections.Generic;
using System.Linq;
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Features.DynamicReturns;
using EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using EvdaFen.SelfServe.Core.AppLocker;
using Xunit;

namespace EvdaFen.Tests.App
{
    /// <summary>
    /// Drop off my return offers the carrier free-door key only the doors that the cached site
    /// data shows as public dynamic doors, and the app going to sleep stops the opening that its
    /// spinner shows.
    /// </summary>
    public class FlowsDropOffTests
    {
        /// <summary>
        /// Returns the ids of the requested locks that the service keeps, given cached as the whole
        /// of the site data in the fast cache.
        /// </summary>
        private static int[] PotentialLockers(params LockerInfo[] cached)
        {
            var controller = Fake<IApplicationController>.Create();
            controller.Object.UserInfo = new EvdaFen.OAuth2.Core.UserInfo { FieldPersonId = "1", FieldCompanyId = "2" };
            var fastCache = Fake<IApplicationFastCache>.Create();
            fastCache.Object.LockerInfoAtCurrentSites = cached.ToList();
            var keys = Fake<IAppLockerKeyService>.Create()
                .On(nameof(IAppLockerKeyService.GetCarrierFreeDoorKeys), new List<CarrierFreeDoorKey> { new CarrierFreeDoorKey { FreeDoorKey = "key" } });
            // Every call requests locks 5 and 7, so only the cached entries change the outcome.
            var locks = new[] { 5, 7 }.Select(id => Fake<IAppLockModel>.Create().On(nameof(IAppLockModel.Id), id).Object).ToList();

            var service = new LockerSearchService(Fake<ILogger>.Create().Object, Fake<ILockerInfoService>.Create().Object, controller.Object,
                fastCache.Object, Fake<IOtherLockerBanksService>.Create().Object, keys.Object);

            // Result waits for the search on the test's own thread.
            return service.GetPotentialLockers(locks).Result.Select(x => x.Id).ToArray();
        }

        private static LockerInfo Cached(int lockId, FieldSupportDoorConfiguration configuration)
        {
            // Only the lock id and the door configuration vary between entries; lockId fills three
            // positions and the other values are the same for every entry.
            return new LockerInfo(1, 20507, lockId, lockId, lockId, "Site", "14792", configuration);
        }

        [Fact]
        public void CarrierFreeDoorKey_OpensOnlyCachedPublicDynamicDoors()
        {
            // Lock 5 is cached as StandardRented and lock 7 as PublicDynamic, so only 7 comes
            // back.
            Assert.Equal(new[] { 7 }, PotentialLockers(Cached(5, FieldSupportDoorConfiguration.StandardRented), Cached(7, FieldSupportDoorConfiguration.PublicDynamic)));
            // Site data that holds none of the requested locks, or only one of them marked Unknown,
            // allows no door.
            Assert.Empty(PotentialLockers(Cached(9, FieldSupportDoorConfiguration.PublicDynamic)));
            Assert.Empty(PotentialLockers(Cached(5, FieldSupportDoorConfiguration.Unknown)));
        }

        [Fact]
        public void Sleep_StopsTheOpeningOnlyWhileTheSpinnerShows()
        {
            // A fresh messaging center limits the Sleep message to the two spinners built here.
            Xamarin.Forms.IMessagingCenter messagingCenter = new Xamarin.Forms.MessagingCenter();
            var shown = Fake<IDynamicReturnsManager>.Create();
            var left = Fake<IDynamicReturnsManager>.Create();
            var shownSpinner = new ReturnsSpinnerPageViewModel(shown.Object, messagingCenter) { Logger = Fake<ILogger>.Create().Object };
            var leftSpinner = new ReturnsSpinnerPageViewModel(left.Object, messagingCenter) { Logger = Fake<ILogger>.Create().Object };
            // Stands for the page having gone, so this spinner's manager must not be stopped.
            leftSpinner.OnDisappearing();

            messagingCenter.Send(new Sleep(), nameof(Sleep));

            // Calls holds the names of the members called on the fake.
            Assert.Contains(nameof(IDynamicReturnsManager.StopOpening), shown.Calls);
            Assert.DoesNotContain(nameof(IDynamicReturnsManager.StopOpening), left.Calls);
        }
    }
}
