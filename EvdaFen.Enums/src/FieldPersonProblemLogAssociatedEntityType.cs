/*
 * Entity kinds a problem log entry can be associated with; Site, value 1, is the only one.
 */
namespace EvdaFen.Enums
{
    public enum FieldPersonProblemLogAssociatedEntityType
    {
        Site = 1
    }
}
