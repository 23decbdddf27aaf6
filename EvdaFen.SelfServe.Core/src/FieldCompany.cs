/*
 * Company record that is both an IEntity and an IHaveAnAddress, with suspended and deleted flags.
 */
namespace EvdaFen.SelfServe.Core
{
	public class FieldCompany : IEntity, IHaveAnAddress
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public bool Suspended { get; set; }
		public bool Deleted { get; set; }
		public Address Address { get; set; }
	}
}
