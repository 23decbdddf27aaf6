/*
 * The explicit values 100, 200 and 300 mean default(AuthenticationState) is 0, which matches no
 * member.
 */
namespace EvdaFen.SelfServe.App.Security
{
    public enum AuthenticationState
    {
        Unauthenticated = 100,
        Authenticated = 200,
        Stale = 300
    }
}
