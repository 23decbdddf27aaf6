/*
 * Gives the kinds of consumer account transaction: payment, voucher or use of service.
 */
namespace EvdaFen.Enums
{
	public enum ConsumerAccountTransactionType : int
	{
		Payment = 1,
		Voucher = 2,
		UseOfService = 3
	}
}
