/*
 * Audience for a field user message: All is 0, Consumer 1 and Engineer 2.
 */
namespace EvdaFen.Enums
{
    public enum FieldUserMessageAudience
    {
        All = 0,
        Consumer = 1,
        Engineer = 2
    }
}
