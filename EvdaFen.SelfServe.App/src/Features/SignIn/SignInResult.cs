/*
 * Successful is not the first member, so default(SignInResult) is FailedInvalid, value 0.
 */
namespace EvdaFen.SelfServe.App.Features.SignIn
{
    public enum SignInResult
    {
        FailedInvalid,
        FailedLockedOut,
        Successful,
        FailedNoSignal,
        FailedError,
        CannotReachHost,
        IncorrectUserType
    }
}
