/*
 * Rates a condition as good or bad, with 0 for unknown.
 */
namespace EvdaFen.Enums
{
    public enum Condition : int
    {
        Unknown = 0,
        Good = 1,
        Bad = 2
    }
}
