/*
 * Signs the user or the app client in against a token service, stores the tokens it gets back by
 * name, and decides whether a stored token still counts as authenticated. SignIn and
 * SignInClientCreds check connectivity first, call the client wrapper, and turn missing, error or
 * thrown responses into SignInResult values instead of letting exceptions escape. The stored
 * "UserToken" is then read by SignOut, GetAuthenticatedState and IsUserAuthenticated. These treat
 * it as valid for 80 percent of its lifetime and otherwise try a refresh-token exchange that
 * writes a new token back to the store. The "ClientCredentialsToken" is only checked for validity,
 * never refreshed.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.TokenData;
using EvdaFen.SelfServe.App.Features.SignIn;

namespace EvdaFen.SelfServe.App.Security
{
    public class AuthenticationService : IAuthenticationService
    {
        private readonly ITokenStore _tokenStore;
        private readonly IConnectivityService _connectivityService;
        private readonly IClientWrapper _clientWrapper;
        private readonly ILogger _logger;

        public AuthenticationService(
            ITokenStore tokenStore,
            IConnectivityService connectivityService,
            IClientWrapper clientWrapper,
            ILogger logger)
        {
            _tokenStore = tokenStore;
            _connectivityService = connectivityService;
            _clientWrapper = clientWrapper;
            _logger = logger;
        }

        public async Task<SignInResult> SignIn(string username, string password)
        {
            _logger.LogDebug("Signin in");
            // The result starts as Successful and only the failure paths overwrite it, so reaching
            // the end after Store means success.
            var result = SignInResult.Successful;

            if (_connectivityService.IsConnected)
            {
                try
                {
                    var tokenResponse = await _clientWrapper.GetUserToken(username, password);

                    // A null or error response returns FailedInvalid at once, and nothing is
                    // stored.
                    if (tokenResponse == null || tokenResponse.IsError)
                    {
                        return await Task.FromResult(SignInResult.FailedInvalid);
                    }

                    // The name "UserToken" is the key that SignOut, GetAuthenticatedState and
                    // IsUserAuthenticated read. TokenType is always left empty whatever the
                    // response holds.
                    var token = new Token
                    {
                        Name = "UserToken",
                        AccessToken = tokenResponse.AccessToken,
                        ExpiresIn = tokenResponse.ExpiresIn,
                        TokenType = string.Empty,
                        RefreshToken = tokenResponse.RefreshToken
                    };

                    _tokenStore.Store(token);
                }
                catch (WebException webException)
                {
                    // A name-resolution failure is matched by its exact message text and reported
                    // as no signal. Any other web error means the host could not be reached.
                    result = webException.Message == "Error: NameResolutionFailure"
                        ? SignInResult.FailedNoSignal
                        : SignInResult.CannotReachHost;
                }
                catch (Exception e)
                {
                    // Only exceptions other than WebException reach here. They are logged by
                    // message and reported as FailedError.
                    _logger.LogError(e.Message);
                    result = SignInResult.FailedError;
                }
            }
            else
            {
                // When offline no request is made, and the result matches a name-resolution
                // failure.
                result = SignInResult.FailedNoSignal;
            }

            return await Task.FromResult(result);
        }

        public async Task<SignInResult> SignInClientCreds()
        {
            _logger.LogDebug("Signin in client creds");
            var result = SignInResult.Successful;

            if (_connectivityService.IsConnected)
            {
                try
                {
                    var tokenResponse = await _clientWrapper.GetClientCredentialsToken();

                    if (tokenResponse == null || tokenResponse.IsError)
                    {
                        return await Task.FromResult(SignInResult.FailedInvalid);
                    }

                    var token = new Token
                    {
                        Name = "ClientCredentialsToken",
                        AccessToken = tokenResponse.AccessToken,
                        ExpiresIn = tokenResponse.ExpiresIn,
                        TokenType = string.Empty,
                        RefreshToken = tokenResponse.RefreshToken
                    };

                    _tokenStore.Store(token);
                }
                catch (WebException webException)
                {
                    // Web errors are classified here without being logged, unlike the general
                    // catch below.
                    result = webException.Message == "Error: NameResolutionFailure"
                        ? SignInResult.FailedNoSignal
                        : SignInResult.CannotReachHost;
                }
                catch (Exception e)
                {
                    _logger.LogError(e.Message);
                    result = SignInResult.FailedError;
                }
            }
            else
            {
                result = SignInResult.FailedNoSignal;
            }

            return await Task.FromResult(result);
        }

        public void SignOut()
        {
            _logger.LogDebug("SignOut");
            var token = _tokenStore.Get("UserToken");

            // Revocation is requested only when a user token exists.
            if (token != null)
            {
                var refreshToken = token.RefreshToken;
                var accessToken = token.AccessToken;
                _clientWrapper.RevokeTokensOnSignOut(refreshToken, accessToken);
            }

            // The local token is removed whether or not one was found.
            _tokenStore.Remove("UserToken");
        }

        private bool IsTokenValid(Token t)
        {
            // A missing token counts as invalid, which lets callers pass the result of Get
            // straight in.
            if (t == null)
            {
                return false;
            }

            // Only 80 percent of the lifetime counts, truncated to whole seconds. ExpiresIn 3600
            // gives 2880, so the token is treated as valid until 48 minutes after
            // CreatedDateTimeUtc and refreshed after that.
            var tokenTimeoutInSeconds = (int) (t.ExpiresIn * .8);
            var tokenIsValid = t.CreatedDateTimeUtc.AddSeconds(tokenTimeoutInSeconds) > DateTime.UtcNow;
            _logger.LogDebug($"IsTokenValid : {tokenIsValid}");

            return tokenIsValid;
        }

        public async Task<AuthenticationState> GetAuthenticatedState()
        {
            var t = _tokenStore.Get("UserToken");

            if (IsTokenValid(t))
            {
                return AuthenticationState.Authenticated;
            }

            // When offline, an expired token is reported as Stale instead of attempting a refresh
            // that would need the network. A missing token falls through to Unauthenticated.
            if (!_connectivityService.IsConnected && t != null)
            {
                return AuthenticationState.Stale;
            }

            // The && short-circuits, so a refresh is attempted only for an existing token with a
            // non-blank refresh token.
            var isAuthenticated = t != null &&
                                  !string.IsNullOrWhiteSpace(t.RefreshToken) &&
                                  await TokenWasRefreshedAsync(t);

            if (isAuthenticated)
            {
                return AuthenticationState.Authenticated;
            }

            return AuthenticationState.Unauthenticated;
        }

        /// <summary>
        /// Unlike GetAuthenticatedState, this has no connectivity check and no Stale case. When
        /// offline, the refresh is attempted anyway, and any failure comes back as false.
        /// </summary>
        public async Task<bool> IsUserAuthenticated()
        {
            var isAuthenticated = false;
            var t = _tokenStore.Get("UserToken");

            if (IsTokenValid(t))
            {
                isAuthenticated = true;
            }
            else if (t != null && !string.IsNullOrWhiteSpace(t.RefreshToken))
            {
                isAuthenticated = await TokenWasRefreshedAsync(t);
            }

            return isAuthenticated;
        }

        /// <summary>
        /// This is synchronous because the client token is never refreshed: once past 80 percent of
        /// its lifetime it reads as unauthenticated.
        /// </summary>
        public bool IsClientAuthenticated()
        {
            var isAuthenticated = false;
            var t = _tokenStore.Get("ClientCredentialsToken");

            if (IsTokenValid(t))
            {
                isAuthenticated = true;
            }

            return isAuthenticated;
        }

        private async Task<bool> TokenWasRefreshedAsync(Token t)
        {
            try
            {
                _logger.LogDebug("Refreshing token...");

                var tokenResponse = await _clientWrapper.GetRefreshToken(t.RefreshToken);

                // Unlike the sign-in paths, this also requires HTTP 200, so a non-error response
                // with another status still counts as a failed refresh.
                if (tokenResponse == null || tokenResponse.IsError || tokenResponse.HttpStatusCode != HttpStatusCode.OK)
                {
                    _logger.LogDebug("Token refresh failed");

                    return false;
                }

                var token = new Token
                {
                    Name = t.Name,
                    AccessToken = tokenResponse.AccessToken,
                    ExpiresIn = tokenResponse.ExpiresIn,
                    TokenType = string.Empty,
                    RefreshToken = tokenResponse.RefreshToken
                };

                _tokenStore.Store(token);
                _logger.LogDebug("Token refresh succeeded");

                return true;
            }
            catch (Exception e)
            {
                // Any exception, network errors included, is logged and reported as a failed
                // refresh, so callers get Unauthenticated or false rather than an exception.
                _logger.LogError(e.Message);
                return false;
            }
        }
    }
}
