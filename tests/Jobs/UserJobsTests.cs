using System;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using EvdaFen.SelfServe.App.Common.Services.TokenData;
using EvdaFen.SelfServe.App.Security;
using EvdaFen.SelfServe.App.Workflows;
using EvdaFen.SelfServe.App.XamarinEssentials;
using EvdaFen.SelfServe.Core.Enums;
using EvdaFen.Tests.App;
using EvdaFen.Tests.Host;
using Xunit;
using AppClass = EvdaFen.SelfServe.App.App;

namespace EvdaFen.Tests.Jobs
{
    /// <summary>
    /// Sign-out, deliveries, site details, site lookup, the profile and Change Config as a user
    /// drives them on the stand-in phone against the mock API, signed in as thin7050 where the
    /// job needs a user.
    /// </summary>
    [Collection("MockApi")]
    public class UserJobsTests
    {
        /// <summary>
        /// The deliveries and one delivery's items and doors, its delivery location, the user's own
        /// site from the home menu, and a site looked up from there. Each site
        /// option runs its command once: one tap on Site lookup pushes one page, so one back
        /// returns to the site.
        /// </summary>
        [Fact]
        public void Deliveries_ADeliverysLocation_ThenSiteLookup()
        {
            var home = PhoneSession.Start("thin7050");

            var list = PhoneSession.Run(PhoneSession.Tap(home, "Latest deliveries"), "wait 1");
            Assert.Contains("(AllDeliveriesPage)", list);
            Assert.Contains("Friday, 01 January 1999 00:00 · FromApiSite01", list);
            var detail = PhoneSession.Run(PhoneSession.Tap(list, "Saturday, 01 January 2000"), "wait 1");
            Assert.Contains("(DynamicDeliveryDetailPage)", detail);
            Assert.Contains("Tracking number · API03 · Description · THING 3 · Reference · AJE123 · Door · 4", detail);
            Assert.Contains("Tracking number · API04", detail);

            var site = PhoneSession.Run(PhoneSession.Tap(detail, "Delivery location"), "wait 1");
            Assert.Contains("Delivery location (SiteDetailsPage)", site);
            Assert.Contains("14792 FRAT Park", site);
            Assert.Contains("Behind Sample Rd", site);
            Assert.Contains("View map", site);

            var lookup = PhoneSession.Run(PhoneSession.Tap(site, "Site lookup"), "wait 1");
            lookup = PhoneSession.Run(PhoneSession.Type(lookup, "Search for a site", "Park"));
            lookup = PhoneSession.Run(PhoneSession.Tap(lookup, "(tap)"), "wait 1");
            Assert.Contains("(SiteDetailsPage)", PhoneSession.Run(PhoneSession.Tap(lookup, "14792 FRAT Park ·"), "wait 1"));
            Assert.Contains("(SiteLookupPage)", PhoneSession.Run("back", "wait 1"));
            Assert.Contains("(SiteDetailsPage)", PhoneSession.Run("back", "wait 1"));

            home = PhoneSession.Run(PhoneSession.Tap(site, "toolbar: Home"), "wait 1");
            Assert.Contains("Site details (SiteDetailsPage)", PhoneSession.Run(PhoneSession.Tap(home, "Site details"), "wait 1"));
        }

        [Fact]
        public void UserProfile_ShowsTheUser_ThenSignOutForgetsTheSession()
        {
            var home = PhoneSession.Start("thin7050");

            var profile = PhoneSession.Run(PhoneSession.Tap(home, "User profile"), "wait 1");
            Assert.Contains("(UserProfile)", profile);
            Assert.Contains("Sample Engineer", profile);
            Assert.Contains("sample.engineer@example.com", profile);
            Assert.Contains("Only Fools and Horses", profile);

            var signIn = PhoneSession.Run("back", "wait 1", PhoneSession.Tap(home, "Sign out"), "wait 2");
            Assert.Contains("(OTASignInPage)", signIn);
            Assert.Null(AppClass.Container.Resolve<ITokenStore>().Get("UserToken"));
        }

        [Fact]
        public void ChangeConfiguration_FromTheSignInPage_StoresTheModeAndEnvironment()
        {
            var signIn = PhoneSession.Start();

            var card = PhoneSession.Run(PhoneSession.Tap(signIn, "[Test card]"), "wait 1");
            var config = PhoneSession.Run(PhoneSession.Tap(card, "Change Config"), "wait 1");
            config = PhoneSession.Run(PhoneSession.Tap(config, "Development"));
            config = PhoneSession.Run(PhoneSession.Tap(config, ") CI"));
            Assert.Contains("(TestCardPage)", PhoneSession.Run(PhoneSession.Tap(config, "[OK]"), "wait 1"));

            var modes = AppClass.Container.Resolve<IAppModeService>();
            Assert.Equal(AppMode.Development, modes.GetMode());
            Assert.Equal(EnvType.Ci, modes.GetEnvironment());
        }
    }

    /// <summary>
    /// Online help opens the help page the settings give, one for signed-in users and one for
    /// anonymous users, falling back to the configured page.
    /// </summary>
    public class HelpSupportTests
    {
        [Theory]
        [InlineData(true, "https://help.example/HelpUrl")]
        [InlineData(false, "https://help.example/HelpUrlForAnonymousUser")]
        public async Task OnlineHelp_OpensTheUsersHelpPage(bool signedIn, string expected)
        {
            Uri opened = null;
            var launcher = Fake<IXamarinLauncher>.Create().On(nameof(IXamarinLauncher.OpenAsync), args =>
            {
                opened = (Uri)args[0];
                return Task.CompletedTask;
            });
            var settings = Fake<ISettingsService>.Create().On(nameof(ISettingsService.GetStringSetting), args => "https://help.example/" + (Setting)args[0]);
            var manager = new HelpSupportManager(Fake<ILogger>.Create().Object, Fake<IAnalyticsAdapter>.Create().Object, Fake<IAppConfiguration>.Create().Object,
                launcher.Object, settings.Object, Fake<IAuthenticationService>.Create().On(nameof(IAuthenticationService.IsUserAuthenticated), signedIn).Object);

            await manager.BeginHelpAndSupport();

            Assert.Equal(new Uri(expected), opened);
        }
    }
}
