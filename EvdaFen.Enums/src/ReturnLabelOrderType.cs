/*
 * ReturnAndBlackStripeLabels is 3, which equals 1 | 2, though no Flags attribute is present.
 */
namespace EvdaFen.Enums
{
	public enum ReturnLabelOrderType
	{
		ReturnLabels = 1,
		BlackStripeLabels = 2,
		ReturnAndBlackStripeLabels = 3
	}
}
