/*
 * Location record with address, access text and a type code; ToString prints name, address via
 * Address.ToString, the identifier flag and type.
 */
namespace EvdaFen.SelfServe.Core
{
	public class Site : IEntity, IHaveAnAddress
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public bool Suspended { get; set; }
		public bool Deleted { get; set; }
		public Address Address { get; set; }
		public short SiteType { get; set; }
		public string LocationDescription { get; set; }
		public string AccessInformation { get; set; }
		public bool HasAppLockerIdentifier { get; set; }

		public string ExternalId { get; set; }

		public override string ToString()
		{
			// A null Address prints as an empty string, since string.Format renders null arguments
			// as empty.
			return string.Format("{0}, {1}, HasAppLockerIdentifier : {2}, SiteType : {3}", Name, Address, HasAppLockerIdentifier, SiteType);
		}
	}
}
