/*
 * Processing states for a field person command: Submitted is 0, so it is the default, then
 * Processed 1 and Error 2.
 */
namespace EvdaFen.Enums
{
    public enum FieldPersonCommandProcessState
    {
        Submitted = 0,
        Processed,
        Error,
    }
}
