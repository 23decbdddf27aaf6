/*
 * Keys that name text pieces for case notes and changes.
 */
namespace EvdaFen.Enums
{
    public enum CaseLoggingStringResource
    {
        NoteAdded = 0,
        Changes = 1,
        Changed = 2,
        From = 3,
        To = 4
    }
}
