/*
 * Gives an announcement's result: 1 for success, 2 for failure.
 */
namespace EvdaFen.Enums
{
    public enum AnnouncementStatus
    {
        Success = 1,
        Fail = 2,
    }
}
