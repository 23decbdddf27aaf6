using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.UserInfo;
using EvdaFen.SelfServe.App.Security;

namespace EvdaFen.SelfServe.App.Features.SignIn
{
    /// <summary>
    /// Signs the user in through the authentication service and records the attempt and its
    /// outcome. Only field people use the app: a user the identity server knows without a field
    /// person id is signed out again and refused as the wrong user type.
    /// </summary>
    public class SignInService : ISignInService
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IUserInfoService _userInfoService;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly ILogger _logger;

        private static string ClassName => "[SignInService]";

        public SignInService(IAuthenticationService authenticationService,
            IUserInfoService userInfoService,
            IAnalyticsAdapter analyticsAdapter,
            ILogger logger)
        {
            _authenticationService = authenticationService;
            _userInfoService = userInfoService;
            _analyticsAdapter = analyticsAdapter;
            _logger = logger;
        }

        public async Task<SignInResult> DoSignIn(string username, string password)
        {
            var methodId = $"{ClassName}.[DoSignIn]";
            _logger.LogDebug($"{methodId} Signing in");
            _analyticsAdapter.TrackSignInAttempt(username);

            var result = await _authenticationService.SignIn(username, password);

            if (result == SignInResult.Successful)
            {
                // The user is read online, so the stored copy is the new user's from here on.
                var userInfo = await _userInfoService.GetUserInfo();
                if (userInfo != null && string.IsNullOrWhiteSpace(userInfo.FieldPersonId))
                {
                    _logger.LogDebug($"{methodId} Signed in user is not a field person");
                    _authenticationService.SignOut();
                    _userInfoService.Delete();
                    result = SignInResult.IncorrectUserType;
                }
            }

            _logger.LogDebug($"{methodId} Result: {result}");
            if (result == SignInResult.Successful)
            {
                _analyticsAdapter.TrackSignInSuccess(username);
            }
            else
            {
                _analyticsAdapter.TrackSignInFailed(username);
            }

            return result;
        }

        public async Task<SignInResult> SignInClientCreds()
        {
            var methodId = $"{ClassName}.[SignInClientCreds]";
            _logger.LogDebug($"{methodId} Signing in with client credentials");

            return await _authenticationService.SignInClientCreds();
        }
    }
}
