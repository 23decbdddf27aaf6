/*
 * Numbers three process types from 1 to 3; the zero default matches none.
 */
namespace EvdaFen.Enums
{
	public enum ReturnToWarehouseProcessType
	{
		ReturnFromRepairerEndOfLifeCreateNewTrl = 1,
		ReturnFromRepairerCreateStockAsNecesaryCreateNewTrl = 2,
        ReturnAgainstSupplierOrder = 3
	}
}
