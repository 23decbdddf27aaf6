namespace EvdaFen.Enums
{
	public enum FieldPersonProblemLogCallbackStatus
	{
		/// <summary>
		/// Completed is 1, so the numbers run from not required, through done, to ones still
		/// outstanding.
		/// </summary>
		NotApplicable = 0, // not required
		Completed = 1, // required and done but late
		Late = 2, // required but not done and is due already
		DueImminently = 3, // required but not done and set to alert soon
		Due = 4, // required but not done and not near to being late yet
	}
}
