/*
 * Minimal id-and-name pair, used as a Delivery's site and printed tab-separated.
 */
namespace EvdaFen.SelfServe.Core
{
	public class NameAndId
	{
		public int Id { get; set; }
		public string Name { get; set; }

		public override string ToString()
		{
			return string.Format("Id : {0}\tName : {1}", Id, Name);
		}
	}
}
