/*
 * Outcomes of a user login attempt, recorded as user events.
 */
namespace EvdaFen.Enums
{
    public enum UserEventType
    {
        SuccessfulLogin = 1,
        FailedLogin = 2
    }
}
