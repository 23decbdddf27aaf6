/*
 * Field validation kinds; only FieldPersonOrderItemCustomerRef, value 1, is defined.
 */
namespace EvdaFen.Enums
{	
	public enum FieldValidationType
	{
		FieldPersonOrderItemCustomerRef = 1
	}
}
