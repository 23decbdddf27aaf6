/*
 * Marks types that expose an Address, implemented here by Site and FieldCompany.
 */
namespace EvdaFen.SelfServe.Core
{
	public interface IHaveAnAddress
	{
		Address Address { get; set; }
	}
}
