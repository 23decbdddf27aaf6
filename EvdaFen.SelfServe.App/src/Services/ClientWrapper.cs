using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.TokenData;
using IdentityModel.Client;
using Newtonsoft.Json;
using Polly;
using TokenResponse = EvdaFen.SelfServe.App.Common.Security.TokenResponse;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Every call to the identity server (OAuthUrl: token, user info, revocation) and to the API
    /// (ApiBaseUrl) goes through here. Identity calls use the configured client id, secret and
    /// scopes; API calls carry the named stored token as a bearer token.
    /// </summary>
    public class ClientWrapper : IClientWrapper
    {
        /// <summary>
        /// Retries, when asked for, after 1 s and then 2 s.
        /// </summary>
        private const int RetryCount = 2;

        private readonly IAppConfiguration _appConfiguration;
        private readonly ITokenStore _tokenStore;
        private readonly ILogger _logger;

        private static string ClassName => "[ClientWrapper]";

        public ClientWrapper(IAppConfiguration appConfiguration, ITokenStore tokenStore, ILogger logger)
        {
            _appConfiguration = appConfiguration;
            _tokenStore = tokenStore;
            _logger = logger;
        }

        public async Task<TokenResponse> GetRefreshToken(string refreshToken)
        {
            var methodId = $"{ClassName}.[GetRefreshToken]";
            _logger.LogDebug($"{methodId} Requesting a refreshed token");

            // Each call uses its own HttpClient, which is disposed when the call ends.
            using (var client = new HttpClient())
            {
                var response = await client.RequestRefreshTokenAsync(new RefreshTokenRequest
                {
                    Address = _appConfiguration.TokenUrl(),
                    ClientId = _appConfiguration.ClientId,
                    ClientSecret = _appConfiguration.Secret,
                    RefreshToken = refreshToken
                });

                // This throws when the server could not be reached. A refusal returns with IsError
                // set.
                return ToTokenResponse(methodId, response);
            }
        }

        public async Task<TokenResponse> GetUserToken(string username, string password)
        {
            var methodId = $"{ClassName}.[GetUserToken]";
            _logger.LogDebug($"{methodId} Requesting a user token");

            using (var client = new HttpClient())
            {
                var response = await client.RequestPasswordTokenAsync(new PasswordTokenRequest
                {
                    Address = _appConfiguration.TokenUrl(),
                    ClientId = _appConfiguration.ClientId,
                    ClientSecret = _appConfiguration.Secret,
                    Scope = _appConfiguration.Scopes,
                    UserName = username,
                    Password = password
                });

                return ToTokenResponse(methodId, response);
            }
        }

        public async Task<UserInfoResponse> GetUserInfo(string accessToken)
        {
            var methodId = $"{ClassName}.[GetUserInfo]";
            _logger.LogDebug($"{methodId} Requesting user info");

            using (var client = new HttpClient())
            {
                // Unlike the token calls, this response is returned as it is: an unreachable
                // server comes back as an error response, not a throw.
                var response = await client.GetUserInfoAsync(new UserInfoRequest
                {
                    Address = _appConfiguration.UserInfoUrl(),
                    Token = accessToken
                });

                _logger.LogDebug($"{methodId} Answered {response.HttpStatusCode}, error: {response.IsError}");
                return response;
            }
        }

        public async Task<TokenResponse> GetClientCredentialsToken()
        {
            var methodId = $"{ClassName}.[GetClientCredentialsToken]";
            _logger.LogDebug($"{methodId} Requesting a client credentials token");

            using (var client = new HttpClient())
            {
                var response = await client.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest
                {
                    Address = _appConfiguration.TokenUrl(),
                    ClientId = _appConfiguration.ClientId,
                    ClientSecret = _appConfiguration.Secret,
                    Scope = _appConfiguration.Scopes
                });

                return ToTokenResponse(methodId, response);
            }
        }

        /// <summary>
        /// Runs in the background; a failed revocation is only logged, as the tokens are
        /// forgotten on the device whatever the server says.
        /// </summary>
        public void RevokeTokensOnSignOut(string refreshToken, string accessToken)
        {
            var methodId = $"{ClassName}.[RevokeTokensOnSignOut]";

            Task.Run(async () =>
            {
                try
                {
                    using (var client = new HttpClient())
                    {
                        // The refresh token is revoked before the access token, and empty tokens
                        // are skipped. An exception from the first call skips the second.
                        await Revoke(client, refreshToken, "refresh_token");
                        await Revoke(client, accessToken, "access_token");
                    }
                }
                catch (Exception e)
                {
                    // Only the message is logged, not the stack trace.
                    _logger.LogError($"{methodId} Token revocation failed: {e.Message}");
                }
            });
        }

        public async Task<string> GetStringAsync(string url)
        {
            var methodId = $"{ClassName}.[GetStringAsync]";
            // Nothing is caught here. A malformed URL, a non-success status or an unreachable host
            // throws to the caller, unlike in GetDataAsync.
            _logger.LogDebug($"{methodId} Getting [{new Uri(url).Host}]");

            using (var client = CreateApiClient("UserToken"))
            {
                return await client.GetStringAsync(url);
            }
        }

        /// <summary>
        /// Default (null for reference types) when the server does not answer with success or
        /// cannot be reached; with retry, a call that cannot reach the server is tried again
        /// first.
        /// </summary>
        public async Task<T> GetDataAsync<T>(string url, bool retry = false, string tokenName = "UserToken")
        {
            var methodId = $"{ClassName}.[GetDataAsync]";
            // This parses the URL outside the try block, so a malformed or relative URL throws to
            // the caller.
            var host = new Uri(url).Host;
            _logger.LogDebug($"{methodId} Getting [{typeof(T).Name}] from [{host}] with token [{tokenName}], retry: {retry}");

            try
            {
                using (var client = CreateApiClient(tokenName))
                {
                    // Only HttpRequestException is retried, never a non-success status. With retry
                    // the waits are 1 s and then 2 s: three attempts, about 3 s of waiting.
                    // Without retry there is one attempt. A TaskCanceledException from a timeout
                    // is neither retried nor caught.
                    var response = await Policy
                        .Handle<HttpRequestException>()
                        .WaitAndRetryAsync(
                            retry ? RetryCount : 0,
                            attempt => TimeSpan.FromSeconds(attempt),
                            (exception, wait) => _logger.LogWarning($"{methodId} {exception.Message}, trying again in {wait.TotalSeconds} s"))
                        .ExecuteAsync(() => client.GetAsync(url));

                    _logger.LogDebug($"{methodId} [{host}] answered {response.StatusCode}");
                    if (!response.IsSuccessStatusCode)
                    {
                        // For a value type this is its default. An int comes back as 0, which a
                        // caller cannot tell from a real 0.
                        return default(T);
                    }

                    var json = await response.Content.ReadAsStringAsync();
                    // A body that is not valid JSON throws to the caller. A body of "null" returns
                    // null.
                    return JsonConvert.DeserializeObject<T>(json);
                }
            }
            catch (HttpRequestException e)
            {
                _logger.LogError($"{methodId} Unable to reach [{host}]: {e.Message}");
                return default(T);
            }
        }

        /// <summary>
        /// True when the server accepts the object, sent as JSON.
        /// </summary>
        public async Task<bool> PutAsync(string url, object obj)
        {
            var methodId = $"{ClassName}.[PutAsync]";
            var host = new Uri(url).Host;

            try
            {
                using (var client = CreateApiClient("UserToken"))
                {
                    // The object is serialised with Json.NET defaults; a null object is sent as
                    // the text "null".
                    var content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
                    var response = await client.PutAsync(url, content);

                    _logger.LogDebug($"{methodId} [{host}] answered {response.StatusCode}");
                    return response.IsSuccessStatusCode;
                }
            }
            catch (HttpRequestException e)
            {
                _logger.LogError($"{methodId} Unable to reach [{host}]: {e.Message}");
                return false;
            }
        }

        private HttpClient CreateApiClient(string tokenName)
        {
            var client = new HttpClient();
            // The token is looked up by name, so a call can carry a token other than the user's.
            var token = _tokenStore.Get(tokenName);

            // Without a stored token the request goes out unauthorised and the server decides.
            if (token != null)
            {
                client.SetBearerToken(token.AccessToken);
            }

            return client;
        }

        private async Task Revoke(HttpClient client, string token, string tokenTypeHint)
        {
            var methodId = $"{ClassName}.[Revoke]";
            if (string.IsNullOrWhiteSpace(token))
            {
                return;
            }

            var response = await client.RevokeTokenAsync(new TokenRevocationRequest
            {
                Address = _appConfiguration.TokenRevocationUrl(),
                ClientId = _appConfiguration.ClientId,
                ClientSecret = _appConfiguration.Secret,
                Token = token,
                TokenTypeHint = tokenTypeHint
            });

            _logger.LogDebug($"{methodId} Revoking the {tokenTypeHint} answered {response.HttpStatusCode}, error: {response.IsError}");
        }

        /// <summary>
        /// A server that could not be reached is thrown, so that callers tell it apart from a
        /// refusal, which comes back as an error response.
        /// </summary>
        private TokenResponse ToTokenResponse(string methodId, IdentityModel.Client.TokenResponse response)
        {
            _logger.LogDebug($"{methodId} Answered {response.HttpStatusCode}, error: {response.IsError} {response.Error}");

            // Only a transport failure with an exception is thrown. HTTP and protocol errors
            // return with IsError. Throwing the stored exception this way replaces its stack
            // trace.
            if (response.ErrorType == ResponseErrorType.Exception && response.Exception != null)
            {
                throw response.Exception;
            }

            // Only these fields are copied. The error text appears in the log above but is not
            // passed on.
            return new TokenResponse
            {
                IsError = response.IsError,
                ExpiresIn = response.ExpiresIn,
                AccessToken = response.AccessToken,
                RefreshToken = response.RefreshToken,
                HttpStatusCode = response.HttpStatusCode
            };
        }
    }
}
