/*
 * Numbers item-level warnings from 0 to 9; ReferenceTooLong is 0 and so the default.
 */
namespace EvdaFen.Enums
{
	public enum PurchaseOrderItemValidationWarning
	{
		ReferenceTooLong = 0,
		PartNumberTooLong = 1,
		CommentTooLong = 2,
		DescriptionTooLong = 3,
		LocationTooLong = 4,
		PriceDescriptionTooLong = 5,
		ReasonTooLong = 6,
		CurrencyCodeTooLong = 7,
		CustomerBarcodeTooLong = 8,
        InvalidAction = 9
	}
}
