/*
 * Login outcomes recorded for a user account; zero matches neither member.
 */
namespace EvdaFen.Enums
{
    public enum UserAccountEventType
    {  
        SuccessfulLogin = 1,
        FailedLogin = 2
    }
}
