using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.TokenData;
using EvdaFen.SelfServe.App.Common.Services.UserInfo;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Reads the signed-in user from the identity server's userinfo endpoint with the stored user
    /// token, filling each UserInfo property from the claim its ClaimName names. The last user
    /// read is kept in memory for offline requests; the backing store decorator keeps it on disk.
    /// </summary>
    public class UserInfoService : IUserInfoService
    {
        private readonly IClientWrapper _clientWrapper;
        private readonly ITokenStore _tokenStore;
        private readonly ILogger _logger;
        private UserInfo _lastUserInfo;

        private static string ClassName => "[UserInfoService]";

        public UserInfoService(IClientWrapper clientWrapper, ITokenStore tokenStore, ILogger logger)
        {
            _clientWrapper = clientWrapper;
            _tokenStore = tokenStore;
            _logger = logger;
        }

        /// <summary>
        /// Null when there is no user token, or the server does not answer with the user.
        /// </summary>
        public async Task<UserInfo> GetUserInfo(bool useOffLineDataOnly = false)
        {
            var methodId = $"{ClassName}.[GetUserInfo]";

            if (useOffLineDataOnly)
            {
                _logger.LogDebug($"{methodId} Offline only - returning the user last read");
                return _lastUserInfo;
            }

            var token = _tokenStore.Get("UserToken");
            if (token == null)
            {
                _logger.LogDebug($"{methodId} No user token - no user info");
                return null;
            }

            var response = await _clientWrapper.GetUserInfo(token.AccessToken);
            if (response == null || response.IsError)
            {
                _logger.LogWarning($"{methodId} User info could not be read: {response?.Error}");
                return null;
            }

            var userInfo = new UserInfo();
            foreach (var property in typeof(UserInfo).GetProperties())
            {
                var claimName = property.GetCustomAttribute<ClaimNameAttribute>()?.Name;
                var claim = response.Claims.FirstOrDefault(c => c.Type == claimName);
                if (claim != null)
                {
                    property.SetValue(userInfo, claim.Value);
                }
            }

            _lastUserInfo = userInfo;
            return userInfo;
        }

        public void Delete()
        {
            _lastUserInfo = null;
        }

        public async Task Refresh()
        {
            await GetUserInfo();
        }
    }
}
