/*
 * Date capture modes numbered 1 to 3; the default value zero matches none of them.
 */
namespace EvdaFen.Enums
{
    public enum ManualEntryDateCaptureType
    {
        CurrentDateTimeOverrideNotPermitted = 1,
        DefaultTodayOverridePermitted = 2,
        DefaultNowOverridePermitted = 3,
    }
}
