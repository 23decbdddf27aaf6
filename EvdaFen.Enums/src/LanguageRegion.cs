/*
 * Regional language variants; Null is -1, and the default value zero names no member.
 */
namespace EvdaFen.Enums
{
    public enum LanguageRegion
    {
        Null = -1,
        ColiposteFrench = 1,
        BelgianDutch = 2
    }
}
