/*
 * Names two field person order authorisation flows, stored as 0 and 1, with TeamLeaderWithFallback
 * as the default.
 */
namespace EvdaFen.Enums
{
    public enum FieldPersonOrderAuthorisationFlow
    {
        TeamLeaderWithFallback = 0,
        AllFieldPersonsWithPrivilege = 1,
    }
}
