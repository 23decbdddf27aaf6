/*
 * Kinds of problem log event: Assigned is 1 and Edited is 2.
 */
namespace EvdaFen.Enums
{	
	public enum FieldPersonProblemLogEventType
    {
        Assigned = 1,
        Edited = 2
	}
}
