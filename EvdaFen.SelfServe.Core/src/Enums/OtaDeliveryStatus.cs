/*
 * Item states numbered 1 to 4, so the enum default 0 matches no member.
 */
namespace EvdaFen.SelfServe.Core.Enums
{
	public enum OtaDeliveryStatus
	{
		Collected = 1,
		Delivered = 2,
		Failed = 3,
		InTransit = 4
	}
}
