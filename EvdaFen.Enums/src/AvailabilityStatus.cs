/*
 * Marks something as available (1) or not available (2).
 */
namespace EvdaFen.Enums
{
    public enum AvailabilityStatus
    {
        Available = 1,
        NotAvailable = 2
    }
}
