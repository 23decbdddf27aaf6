using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services.TokenData;
using IdentityModel.Client;
using Newtonsoft.Json;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Sends an instance to its endpoint as JSON, authorised by the stored user token. A
    /// pre-serialised instance is sent as it is; any other instance is serialised first. Failures
    /// to reach the server are thrown to the caller, and any reply is handed back unread.
    /// </summary>
    public class DataTransmissionService : IDataTransmissionService
    {
        private readonly ITokenStore _tokenStore;
        private readonly ILogger _logger;

        private static string ClassName => "[DataTransmissionService]";

        public DataTransmissionService(ITokenStore tokenStore, ILogger logger)
        {
            _tokenStore = tokenStore;
            _logger = logger;
        }

        public async Task<HttpResponseMessage> PutData(BasicSubmitDataInstance commonSubmitDataInstance)
        {
            var methodId = $"{ClassName}.[PutData]";
            _logger.LogDebug($"{methodId} Putting to [{commonSubmitDataInstance.Endpoint?.Host}]");

            return await Send(HttpMethod.Put, commonSubmitDataInstance);
        }

        public async Task<HttpResponseMessage> PostData(BasicSubmitDataInstance commonSubmitDataInstance)
        {
            var methodId = $"{ClassName}.[PostData]";
            _logger.LogDebug($"{methodId} Posting to [{commonSubmitDataInstance.Endpoint?.Host}]");

            return await Send(HttpMethod.Post, commonSubmitDataInstance);
        }

        private async Task<HttpResponseMessage> Send(HttpMethod method, BasicSubmitDataInstance submitDataInstance)
        {
            var methodId = $"{ClassName}.[Send]";

            // PreSerialisedSubmitDataInstance hides Instance with its own string, so the base
            // property is null for it and its JSON must be read through the derived type.
            var json = submitDataInstance is PreSerialisedSubmitDataInstance preSerialised
                ? preSerialised.Instance
                : JsonConvert.SerializeObject(submitDataInstance.Instance);

            using (var client = new HttpClient())
            {
                var userToken = _tokenStore.Get("UserToken");
                if (userToken != null)
                {
                    client.SetBearerToken(userToken.AccessToken);
                }

                var request = new HttpRequestMessage(method, submitDataInstance.Endpoint)
                {
                    Content = new StringContent(json ?? string.Empty, Encoding.UTF8, "application/json")
                };

                var response = await client.SendAsync(request);
                _logger.LogDebug($"{methodId} {method} to [{submitDataInstance.Endpoint?.Host}] answered {response.StatusCode}");

                return response;
            }
        }
    }
}
