/*
 * Numbers order-level warnings from 0 to 16 with no gaps; OrderReferenceTooLong is 0 and so the
 * default.
 */
namespace EvdaFen.Enums
{
	public enum PurchaseOrderValidationWarning
	{
		OrderReferenceTooLong = 0,
		SupplierRefTooLong = 1,
		EngineerTechIDTooLong = 2,
		EngineerJobReferenceTooLong = 3,
		ProcurementNumberTooLong = 4,

		DestinationWarehouseRefTooLong = 5,
		DestinationAddresseeTooLong = 6,
		DestinationAddressLine1TooLong = 7,
		DestinationAddressLine2TooLong = 8,
		DestinationAddressLine3TooLong = 9,
		DestinationAddressTownTooLong = 10,
		DestinationAddressRegionTooLong = 11,
		DestinationAddressPostcodeTooLong = 12,

		CommentTooLong = 13,
		ContactNameTooLong = 14,
		ContactNumberTooLong = 15,

        /// <summary>
        /// InvalidAction is 16 here but 9 in PurchaseOrderItemValidationWarning, so its number
        /// depends on which enum holds it.
        /// </summary>
        InvalidAction = 16
	}
}
