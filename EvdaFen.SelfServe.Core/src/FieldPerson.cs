/*
 * Person belonging to a FieldCompany, with a default site and home address; Details formats a
 * one-line description.
 */
namespace EvdaFen.SelfServe.Core
{
	public class FieldPerson : IEntity
	{
		public int UserAccountId { get; set; }
		public string Forename { get; set; }
		public string Surname { get; set; }
		public string TechId { get; set; }
		public int Id { get; set; }
		public bool Suspended { get; set; }
		public bool Deleted { get; set; }
		public Site DefaultSite { get; set; }
		public FieldCompany FieldCompany { get; set; }
		public Address HomeAddress { get; set; }

		public string Name { get; set; }

		public string Details()
		{
			// Reads FieldCompany.Name and FieldCompany.Id, so FieldCompany must be set before this
			// is called.
			return string.Format("{0} {1} (techId : {2}) from {3} (id:{4})", Forename, Surname, TechId, FieldCompany.Name, FieldCompany.Id);
		}
	}
}
