/*
 * Supported languages numbered 1 to 6, so the default value zero names no member.
 */
namespace EvdaFen.Enums
{
    public enum Language
    {
        English = 1,
        French = 2,
        German = 3,
        Italian = 4,
        Dutch = 5,
        Spanish = 6,
    } // Language
}
