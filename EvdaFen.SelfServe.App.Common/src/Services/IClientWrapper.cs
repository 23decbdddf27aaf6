/*
 * Wraps an OAuth token client and HTTP calls. It covers tokens by password, refresh token or
 * client credentials, user info lookup, token revocation on sign-out, and GET and PUT requests.
 */
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Security;
using EvdaFen.SelfServe.Configuration;
using IdentityModel.Client;
using System.Threading.Tasks;
using TokenResponse = EvdaFen.SelfServe.App.Common.Security.TokenResponse;

namespace EvdaFen.SelfServe.App.Common.Services
{
    public interface IClientWrapper
    {
        Task<TokenResponse> GetRefreshToken(string refreshToken);
        Task<TokenResponse> GetUserToken(string username, string password);
        Task<UserInfoResponse> GetUserInfo(string accessToken);
        Task<TokenResponse> GetClientCredentialsToken();
        void RevokeTokensOnSignOut(string refreshToken, string accessToken);
        Task<string> GetStringAsync(string url);
        /// <summary>
        /// Retry is off by default, and the token used defaults to the one named UserToken.
        /// </summary>
        Task<T> GetDataAsync<T>(string url, bool retry = false, string tokenName = "UserToken");
        Task<bool> PutAsync(string url, object obj);
    }
}
