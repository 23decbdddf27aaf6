/*
 * Gives the states of a consumer account transaction, from pending to a final result.
 */
namespace EvdaFen.Enums
{
	public enum ConsumerAccountTransactionStatus : int
	{
		Pending = 1,
		Authorised = 2,
		Cancelled = 3,
		NoResponseReceived = 4,
		InvalidResponse = 5
	}
}
