/*
 * Return label entry: product id, SKU and description.
 */
namespace EvdaFen.SelfServe.Core
{
	public class ReturnLabel
	{
		public int FieldCompanyProductId { get; set; }
		public string Sku { get; set; }
		public string Description { get; set; }
	}
}
