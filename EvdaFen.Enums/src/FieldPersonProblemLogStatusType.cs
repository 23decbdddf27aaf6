/*
 * Problem log status values: Open is 1 and Closed is 2.
 */
namespace EvdaFen.Enums
{
	public enum FieldPersonProblemLogStatusType
	{
		Open = 1,
		Closed = 2
	}
}
