using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.SettingsData;
using IdentityModel.Client;
using TokenResponse = EvdaFen.SelfServe.App.Common.Security.TokenResponse;
using Xunit;
using Setting = EvdaFen.SelfServe.Core.Enums.Setting;

namespace EvdaFen.Tests.Common
{
    /// <summary>
    /// Refresh data and the test card's toggles: settings fetched from the API are kept in the
    /// SQLite database and read back by type.
    /// </summary>
    public class SettingsServiceTests
    {
        /// <summary>
        /// The settings API: answers with the given settings, or null as a failed call does.
        /// </summary>
        private class SettingsApi : IClientWrapper
        {
            /// <summary>
            /// Settings is returned for any T through a cast. Only GetDataAsync and PutAsync are
            /// answered; the other members throw, so an unexpected call fails the test.
            /// </summary>
            public IList<EvdaFen.SelfServe.App.Common.DTOs.Setting> Settings;
            public bool PutSucceeds = true;

            /// <summary>
            /// The cast through object works only when T is the settings list type. A null Settings
            /// passes as null for any reference T.
            /// </summary>
            public Task<T> GetDataAsync<T>(string url, bool retry = false, string tokenName = "UserToken") => Task.FromResult((T)(object)Settings);
            public Task<bool> PutAsync(string url, object obj) => Task.FromResult(PutSucceeds);
            public Task<TokenResponse> GetRefreshToken(string refreshToken) => throw new NotSupportedException();
            public Task<TokenResponse> GetUserToken(string username, string password) => throw new NotSupportedException();
            public Task<UserInfoResponse> GetUserInfo(string accessToken) => throw new NotSupportedException();
            public Task<TokenResponse> GetClientCredentialsToken() => throw new NotSupportedException();
            public void RevokeTokensOnSignOut(string refreshToken, string accessToken) => throw new NotSupportedException();
            public Task<string> GetStringAsync(string url) => throw new NotSupportedException();
        }

        /// <summary>
        /// Name is the enum member's name, and Type is the tag the typed getters read by.
        /// </summary>
        private static EvdaFen.SelfServe.App.Common.DTOs.Setting Dto(Setting name, string value, string type) =>
            new EvdaFen.SelfServe.App.Common.DTOs.Setting { Name = name.ToString(), Value = value, Type = type };

        /// <summary>
        /// Each call gives a new service on a new database connection in the same folder, which is
        /// how the tests stand for a restart.
        /// </summary>
        private static SettingsService Service(CommonTestFolder folder, SettingsApi api) =>
            new SettingsService(folder.Logger, new SsApiMockConfiguration(), api, new SettingsSqlStore(folder.Logger, folder.OpenDatabase()));

        [Fact]
        public async Task RefreshedSettings_AreReadBackByTypeAfterARestart()
        {
            using var folder = new CommonTestFolder();
            var api = new SettingsApi
            {
                Settings = new[]
                {
                    Dto(Setting.DynamicAccessOn, "True", "bool"),
                    Dto(Setting.SiteSearchFilterRadius, "25", "int"),
                    Dto(Setting.HelpUrl, "https://help.example/", "string"),
                    Dto(Setting.DoorSizeOrderingForDumbReturns, "3,1,2", "intarray")
                }
            };

            Assert.Equal(4, (await Service(folder, api).GetSettingsAsync(AccessStrategy.Refresh)).Count());

            // The API now answers null, so anything read after the restart comes from SQLite.
            api.Settings = null;
            var restarted = Service(folder, api);

            Assert.Equal(4, (await restarted.GetSettingsAsync()).Count());
            Assert.True(restarted.GetBoolSetting(Setting.DynamicAccessOn));
            Assert.Equal(25, restarted.GetIntSetting(Setting.SiteSearchFilterRadius));
            Assert.Equal("https://help.example/", restarted.GetStringSetting(Setting.HelpUrl));
            // The intarray value keeps its stored order: 3, 1, 2.
            Assert.Equal(new[] { 3, 1, 2 }, restarted.GetIntArraySetting(Setting.DoorSizeOrderingForDumbReturns));

            // The update goes through PutAsync and is also stored locally, where a new service
            // sees it.
            Assert.True(await restarted.UpdateBoolSetting(Setting.DynamicAccessOn, false));
            Assert.False(Service(folder, api).GetBoolSetting(Setting.DynamicAccessOn));
        }

        [Fact]
        public async Task FailedCalls_KeepTheStoredSettings_AndMissingOrMistypedSettingsGiveTheDefault()
        {
            using var folder = new CommonTestFolder();
            var api = new SettingsApi { Settings = new[] { Dto(Setting.JobBasedOn, "True", "bool") } };
            var service = Service(folder, api);
            await service.GetSettingsAsync(AccessStrategy.Refresh);

            api.Settings = null;
            api.PutSucceeds = false;

            // A failed Refresh keeps the stored set. Online gives null with no fallback to the
            // stored set.
            Assert.Single(await service.GetSettingsAsync(AccessStrategy.Refresh));
            Assert.Null(await service.GetSettingsAsync(AccessStrategy.Online));
            // A failed Put returns false and leaves the stored True in place.
            Assert.False(await service.UpdateBoolSetting(Setting.JobBasedOn, false));
            Assert.True(service.GetBoolSetting(Setting.JobBasedOn));
            // JobBasedOn holds a bool, so reading it as an int gives the default passed in, 7.
            Assert.Equal(7, service.GetIntSetting(Setting.JobBasedOn, 7));
            // A setting that was never stored, read without a default, throws a plain Exception.
            Assert.Throws<Exception>(() => service.GetBoolSetting(Setting.OneTimeAccessOn));

            // An empty list is not a failed call: it replaces the stored set, so JobBasedOn falls
            // back to the default false.
            api.Settings = new List<EvdaFen.SelfServe.App.Common.DTOs.Setting>();
            await service.GetSettingsAsync(AccessStrategy.Refresh);
            Assert.False(service.GetBoolSetting(Setting.JobBasedOn, false));
        }
    }
}
