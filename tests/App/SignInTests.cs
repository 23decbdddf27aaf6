using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Services.TokenData;
using EvdaFen.SelfServe.App.Features.SignIn;
using EvdaFen.SelfServe.App.Security;
using Xunit;

namespace EvdaFen.Tests.App
{
    /// <summary>
    /// Signing in through SignInService, AuthenticationService and ClientWrapper against the
    /// mock API's identity endpoints (a successful sign-in is the host's start test).
    /// </summary>
    [Collection("MockApi")]
    public class SignInTests
    {
        /// <summary>
        /// The identity server refuses the credentials (400, as for a wrong password).
        /// </summary>
        [Fact]
        public async Task RefusedCredentials_AreReportedInvalid_AndNoTokenIsKept()
        {
            using var app = new AppContainer();

            var result = await app.Resolve<ISignInService>().DoSignIn("badrequest", "wrong password");

            Assert.Equal(SignInResult.FailedInvalid, result);
            Assert.Null(app.Resolve<ITokenStore>().Get("UserToken"));
            Assert.Equal(AuthenticationState.Unauthenticated, await app.Resolve<IAuthenticationService>().GetAuthenticatedState());
        }
    }
}
