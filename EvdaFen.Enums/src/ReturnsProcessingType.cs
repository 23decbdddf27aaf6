/*
 * Numbers six handling choices from 0 to 5, with Reject as the default.
 */
namespace EvdaFen.Enums
{
	public enum ReturnsProcessingType
	{
		Reject = 0,
		AcceptAndRelabel = 1,
		Accept = 2,
		BlackStripe = 3,
		ToteExpiry = 4,
		Box2Box = 5
	}
}
