/*
 * Tests the home menu and the help and support menu, each built by its factory from fakes. The
 * home factory sees a company configuration in which locker provisioning and opening switch
 * together and collection is always on, along with the user's dynamic access grant, the app mode
 * and a collection instance. Each test compares the full list of option names in order, so a
 * reordered menu fails too. The help factory depends only on whether the user is dynamic.
 */
using System.Linq;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Core.Menus;
using EvdaFen.SelfServe.App.Features.Home;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.Collection;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.Core;
using EvdaFen.SelfServe.ReturnConditioning;
using Xunit;
using static EvdaFen.SelfServe.App.Core.Menus.MenuOptionName;

namespace EvdaFen.Tests.App
{
    /// <summary>
    /// The home menu (every job starts there) and the help and support menu are built
    /// from the signed-in user's state.
    /// </summary>
    public class FlowsMenuTests
    {
        /// <summary>
        /// Uses a new collection instance with no tracking numbers, so the Verify collections
        /// option has no unsent data.
        /// </summary>
        private static MenuOptionName[] HomeMenu(bool lockersOn, bool accessGranted, AppMode mode)
        {
            return HomeMenuOptions(lockersOn, accessGranted, mode, new CollectionInstance(FieldPersonCommandSource.SelfServeApp)).Select(x => x.MenuOptionName).ToArray();
        }

        private static MenuOption[] HomeMenuOptions(bool lockersOn, bool accessGranted, AppMode mode, CollectionInstance collection)
        {
            var configuration = new FieldCompanyConfiguration();
            configuration.AppBoxProvisioning.Enabled = lockersOn;
            configuration.AppBoxOpening.Enabled = lockersOn;
            configuration.Collection.Enabled = true;
            var controller = Fake<IApplicationController>.Create();
            controller.Object.FieldCompanyConfiguration = configuration;
            controller.Object.DynamicAccessConfiguration = new DynamicAccessConfiguration { AccessGranted = accessGranted };
            // GetBoolSetting answers with its own second argument, so every setting reads as
            // whatever the factory passes there.
            var settings = Fake<ISettingsService>.Create().On(nameof(ISettingsService.GetBoolSetting), args => args[1]);

            var factory = new HomeMenuOptionFactory(controller.Object,
                Fake<IInstanceService<ReturnItemsConditioningInstance>>.Create().Object,
                Fake<IInstanceService<CollectionInstance>>.Create().On("GetInstance", collection).Object,
                settings.Object,
                Fake<IAppModeService>.Create().On(nameof(IAppModeService.GetMode), mode).Object);

            // The factory reads the fakes only here, so each call of HomeMenuOptions sees fresh
            // values.
            return factory.BuildOptions();
        }

        [Fact]
        public void HomeMenu_FollowsLockerAccess_AndTheAppMode()
        {
            // With lockers on, access granted and Demo mode, both locker jobs appear, and TestCard
            // is added at the end.
            Assert.Equal(new[] { ViewLatestDeliveries, DefaultDeliveryLocation, PickUpMyDelivery, DropOffMyReturn, VerifyCollections, UserProfile, Help, SignOut, TestCard },
                HomeMenu(lockersOn: true, accessGranted: true, AppMode.Demo));
            // Without the access grant, the two locker jobs give way to OpenLockerWithMyPhone.
            // TestCard appears only in the Demo row.
            Assert.Equal(new[] { ViewLatestDeliveries, DefaultDeliveryLocation, OpenLockerWithMyPhone, VerifyCollections, UserProfile, Help, SignOut },
                HomeMenu(lockersOn: true, accessGranted: false, AppMode.Production));
            // With lockers off, no locker option appears, even though access is granted.
            Assert.Equal(new[] { ViewLatestDeliveries, DefaultDeliveryLocation, VerifyCollections, UserProfile, Help, SignOut },
                HomeMenu(lockersOn: false, accessGranted: true, AppMode.Production));

            // Unsent collection data shows its warning in the alert colour.
            var unsent = new CollectionInstance(FieldPersonCommandSource.SelfServeApp) { TrackingNumbers = new[] { "TRK1" } };
            // Single also checks that Verify collections appears exactly once.
            var verifyCollections = HomeMenuOptions(lockersOn: false, accessGranted: true, AppMode.Production, unsent).Single(x => x.MenuOptionName == VerifyCollections);
            Assert.Equal(EvdaFen.SelfServe.App.AppColors.AlertDetailTextColor, verifyCollections.DetailColor);
        }

        [Theory]
        [InlineData(true, new[] { OnlineHelpAndSupport, ReopenLockers })]
        [InlineData(false, new[] { OnlineHelpAndSupport })]
        public void HelpMenu_OffersReopeningOnlyToDynamicUsers(bool dynamicUser, MenuOptionName[] expected)
        {
            // UserIsDynamic returns the theory's flag, which alone decides whether ReopenLockers
            // is offered.
            var dynamicAccess = Fake<IDynamicAccessConfigurationService>.Create().On(nameof(IDynamicAccessConfigurationService.UserIsDynamic), dynamicUser);

            var options = new HelpSupportMenuOptionFactory(dynamicAccess.Object).BuildOptions();

            Assert.Equal(expected, options.Select(x => x.MenuOptionName));
        }
    }
}
