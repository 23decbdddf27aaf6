/*
 * Message type a field user picked: AllAvailable is 0 and the default, then Email 1 and Sms 2.
 */
namespace EvdaFen.Enums
{
    public enum FieldUserSelectedMessageType
    {
        AllAvailable = 0,
        Email,
        Sms
    }
}
