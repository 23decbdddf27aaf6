/*
 * Which problem log field an edit changed, numbered from BriefDescription at 1 to ClosureReason at
 * 7.
 */
namespace EvdaFen.Enums
{
    public enum FieldPersonProblemLogEventChangeFieldType
    {
        BriefDescription = 1,
        Status = 2,
        Priority = 3,
        AssignedTo = 4,
        CallBackAt = 5,
        CallBackStatus = 6,
        ClosureReason = 7
    }
}
