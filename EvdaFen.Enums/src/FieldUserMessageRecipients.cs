/*
 * Which field users a message goes to; AllFieldUsers is 0, so it is the enum's default value.
 */
namespace EvdaFen.Enums
{
    public enum FieldUserMessageRecipients
    {
        AllFieldUsers = 0,
        FieldUsersWithDeliveries = 1
    }
}
