/*
 * Warnings is 0 and Errors is 1, so the default is Warnings.
 */
namespace EvdaFen.Enums
{

	public enum PurchaseOrderValidationFailureLevel
	{
		Warnings = 0,
		Errors = 1
	}
}
