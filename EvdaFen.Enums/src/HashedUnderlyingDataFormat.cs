/*
 * Formats for hashed underlying data: NotUsed 1, ISO8601CalendarDate 2 and FourDigitPin 3.
 */
namespace EvdaFen.Enums
{
    public enum HashedUnderlyingDataFormat
    {
        NotUsed = 1,
        ISO8601CalendarDate,
        FourDigitPin
    }
}
