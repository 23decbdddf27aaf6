/*
 * Signs in with either kind of credential, reports user authentication, client authentication and
 * the overall state, and signs out. Only the client check and sign-out are synchronous.
 */
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Features.SignIn;

namespace EvdaFen.SelfServe.App.Security
{
    public interface IAuthenticationService
    {
        Task<SignInResult> SignIn(string username, string password);
        Task<SignInResult> SignInClientCreds();
        Task<bool> IsUserAuthenticated();
        bool IsClientAuthenticated();
        void SignOut();
        Task<AuthenticationState> GetAuthenticatedState();
    }
}
