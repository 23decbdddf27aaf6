/*
 * Numbers three order types with Standard at 0; SupplierOrderType uses the same names and numbers.
 */
namespace EvdaFen.Enums
{
	public enum PurchaseOrderType
	{
		Standard = 0,
		Goldfish = 1,
		Return = 2
	}
}
