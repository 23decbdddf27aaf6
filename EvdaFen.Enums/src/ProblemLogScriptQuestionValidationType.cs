/*
 * Numbers nine answer validation kinds from 1 to 9 with no gaps; no member is 0, so default
 * matches none.
 */
namespace EvdaFen.Enums
{
    public enum ProblemLogScriptQuestionValidationType
    {
        FreeText = 1,
        Numeric = 2,
        YesNo = 3,
        DelimitedList = 4,
        Regex = 5,
        DateTime = 6,
        NameAndValueDelimitedList = 7,
        PartUsageDetails = 8,
        CallCompletionDetails = 9
    }
}
