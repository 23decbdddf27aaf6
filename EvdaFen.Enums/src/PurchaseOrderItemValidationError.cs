/*
 * Numbers item-level purchase order validation errors from 0 to 13 with no gaps.
 * NoOrderItemDetailsSupplied is 0, so a default value reads as that error.
 */
namespace EvdaFen.Enums
{
	public enum PurchaseOrderItemValidationError
	{
		NoOrderItemDetailsSupplied = 0,
		PartNumberNotSupplied = 1,
		PartNumberNotFound = 2,
		QuantityNotSupplied = 3,
		QuantityMustBeNumeric = 4,
		QuantityMustBeGreaterThanZero = 5,
		PromisedDateInvalidDateFormat = 6,
		PromisedDateTooSoon = 7,
		CurrencyCodeNotSupplied = 8,
		CurrencyNotFound = 9,
		CurrencyNotActive = 10,
		ItemCostMustBeNumeric = 11,
		ItemCostMustBeGreaterThanZero = 12,
		CustomerBarcodeWithQuantityOtherThanOneNotAllowed = 13
	}
}
