/*
 * Signs in with a username and password, or with client credentials, yielding a SignInResult.
 */
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Features.SignIn
{
    public interface ISignInService
    {
        Task<SignInResult> DoSignIn(string username, string password);
        Task<SignInResult> SignInClientCreds();
    }
}
