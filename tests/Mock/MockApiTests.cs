using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using EvdaFen.SelfServe.Core;
using IdentityModel.Client;
using Newtonsoft.Json;
using Xunit;
using Setting = EvdaFen.SelfServe.App.Common.DTOs.Setting;

namespace EvdaFen.Tests.Mock
{
    /// <summary>
    /// The mock API answers the app's token and data calls at the addresses that the mock
    /// environment's configuration gives, in the shapes the app's DTOs read.
    /// </summary>
    [Collection("MockApi")]
    public class MockApiTests
    {
        /// <summary>
        /// Shared across the "MockApi" collection, so all tests here hit one mock server.
        /// </summary>
        private readonly MockApiFixture _mock;

        public MockApiTests(MockApiFixture mock)
        {
            _mock = mock;
        }

        private Task<TokenResponse> RequestToken(HttpClient client, string userName)
        {
            // Any password is accepted. The user name picks the mock's answer; "notfound", for
            // example, produces a 404.
            return client.RequestPasswordTokenAsync(new PasswordTokenRequest
            {
                Address = _mock.Configuration.TokenUrl(),
                ClientId = _mock.Configuration.ClientId,
                ClientSecret = _mock.Configuration.Secret,
                UserName = userName,
                Password = "any password"
            });
        }

        [Fact]
        public async Task SignedInUser_GetsABearerToken_AndTheAllDeliveriesList()
        {
            using var client = new HttpClient();

            var token = await RequestToken(client, "thin7050");

            Assert.False(token.IsError, token.Error);
            Assert.Equal("Bearer", token.TokenType);
            Assert.Equal(3600, token.ExpiresIn);
            Assert.False(string.IsNullOrEmpty(token.AccessToken));
            Assert.False(string.IsNullOrEmpty(token.RefreshToken));

            client.SetBearerToken(token.AccessToken);
            var deliveries = JsonConvert.DeserializeObject<List<Delivery>>(await client.GetStringAsync(_mock.Configuration.AllDeliveriesUrl()));

            Assert.Equal(2, deliveries.Count);
            Assert.All(deliveries, d => Assert.Equal("FromApiSite01", d.Site.Name));
            // Exact order: each delivery's items in turn, as the mock returns them.
            Assert.Equal(new[] { "API03", "API04", "API01", "API02" }, deliveries.SelectMany(d => d.DeliveryItems).Select(i => i.TrackingNumber));
            Assert.True(deliveries[0].DeliveredSucessfully);
        }

        [Fact]
        public async Task ScenarioUser_GetsThatScenariosAnswer()
        {
            using var client = new HttpClient();

            var token = await RequestToken(client, "notfound");

            Assert.True(token.IsError);
            Assert.Equal(HttpStatusCode.NotFound, token.HttpStatusCode);
            Assert.Null(token.AccessToken);
        }

        [Fact]
        public async Task StoredMapping_FromThePersistedConfig_IsPostedAndAnswered()
        {
            using var client = new HttpClient();

            // A relative URI with a leading slash replaces the base's whole path, keeping only
            // scheme, host and port.
            var settings = JsonConvert.DeserializeObject<IList<Setting>>(await client.GetStringAsync(new Uri(new Uri(_mock.Configuration.SettingsGetUrl()), "/StoredMappingProbe")));

            Assert.Equal("StoredSetting", Assert.Single(settings).Name);
        }
    }
}
