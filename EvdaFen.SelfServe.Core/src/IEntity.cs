/*
 * Shared identity and status contract, implemented here by Site, FieldCompany and FieldPerson.
 */
namespace EvdaFen.SelfServe.Core
{
	public interface IEntity
	{
		int Id { get; set; }
		string Name { get; set; }
		bool Suspended { get; set; }
		bool Deleted { get; set; }
	}
}
