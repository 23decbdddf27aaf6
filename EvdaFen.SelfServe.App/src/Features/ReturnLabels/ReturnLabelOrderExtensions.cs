/*
 * Converts the locally held enhanced return label order into the plain order type used for
 * ordering.
 */
using System.Linq;
using EvdaFen.SelfServe.ReturnLabelOrdering;

namespace EvdaFen.SelfServe.App.Features.ReturnLabels
{
    public static class ReturnLabelOrderExtensions
    {
        /// <summary>
        /// Copies the header fields one to one and rebuilds each line with only product id and
        /// quantity, so display data such as line Sku and Description and the order's SiteName are
        /// dropped.
        /// </summary>
        public static ReturnLabelOrder AsReturnLabelOrder(this EnhancedReturnLabelOrder enhancedReturnLabelOrder) => new ReturnLabelOrder
        {
            OrderType = enhancedReturnLabelOrder.OrderType,
            FieldPersonId = enhancedReturnLabelOrder.FieldPersonId,
            FieldCompanyId = enhancedReturnLabelOrder.FieldCompanyId,
            OrderChannel = enhancedReturnLabelOrder.OrderChannel,
            SiteId = enhancedReturnLabelOrder.SiteId,
            DeliveryDestination = enhancedReturnLabelOrder.DeliveryDestination,
            Address = enhancedReturnLabelOrder.Address,
            OrderLineSummaries = enhancedReturnLabelOrder.EnhancedOrderLineSummaries.Select(x => new OrderLineSummary
            {
                FieldCompanyProductId = x.FieldCompanyProductId,
                Qty = x.Qty
            }).ToArray()

        };
    }
}
