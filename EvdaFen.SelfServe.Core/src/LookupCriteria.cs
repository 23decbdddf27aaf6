/*
 * Base search criteria holding free text; the parameterless constructor leaves SearchText null.
 */
namespace EvdaFen.SelfServe.Core
{
	public class LookupCriteria
	{
		public string SearchText { get; set; }

		public LookupCriteria(string searchText)
		{
			SearchText = searchText;
		}

		public LookupCriteria()
		{
		}

		public override string ToString()
		{
			return "SearchText : " + SearchText;
		}
	}
}
