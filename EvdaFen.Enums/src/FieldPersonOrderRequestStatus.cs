/*
 * Outcome of a field person order request: Accepted is 1 and Rejected is 2, with no member at 0.
 */
namespace EvdaFen.Enums
{
    public enum FieldPersonOrderRequestStatus
    {
        Accepted = 1,
        Rejected = 2
    }
}
