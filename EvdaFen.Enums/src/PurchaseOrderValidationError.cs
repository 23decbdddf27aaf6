/*
 * Numbers order-level purchase order validation errors from 0 to 27 with no gaps, grouped by blank
 * lines into order fields (0 to 11), destination fields (12 to 23), order type and existence (24,
 * 25) and exchange destination (26, 27). NoOrderDetailsSupplied is 0, so a default value reads as
 * that error.
 */
namespace EvdaFen.Enums
{
	public enum PurchaseOrderValidationError
	{
		NoOrderDetailsSupplied = 0,
		OrderReferenceNotSupplied = 1,
		SupplierRefNotSupplied = 2,
		SupplierNotFound = 3,
		EngineerTechIDNotSupplied = 4,
		EngineerNotFound = 5,
		EngineerJobReferenceNotSupplied = 6,
		EngineerJobReferenceTooFewDigits = 7,
		EngineerJobReferenceTooManyDigits = 8,
		EngineerJobReferenceNotNumeric = 9,
		RequiredDateInvalidDateFormat = 10,
		RequiredDateTooSoon = 11,

		DestinationTypeNotRecognised = 12,
		DestinationWarehouseRefNotSupplied = 13,
		DestinationWarehouseNotFound = 14,
		DestinationAddresseeNotSupplied = 15,
		DestinationAddressLine1NotSupplied = 16,
		DestinationAddressPostcodeNotSupplied = 17,
		DestinationAddressPostcodeInvalidFormat = 18,
		DestinationAddressPostcodeNotFound = 19,
		/// <summary>
		/// This name is an error with value 20 here but a warning with value 12 in
		/// PurchaseOrderValidationWarning; casting that warning's 12 into this enum gives
		/// DestinationTypeNotRecognised instead.
		/// </summary>
		DestinationAddressPostcodeTooLong = 20,
		DestinationAddressCountryIDNotSupplied = 21,
		DestinationAddressCountryIDNotNumeric = 22,
		DestinationAddressCountryNotFound = 23,

		OrderTypeNotRecognised = 24,
        OrderAlreadyExists = 25,

        InvalidExchangeExternalId = 26,
        DestinationExchangeNotFound = 27
	}
}
