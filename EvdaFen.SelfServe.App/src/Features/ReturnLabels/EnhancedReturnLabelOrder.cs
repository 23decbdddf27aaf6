using System.Linq;
using EvdaFen.Enums;
using EvdaFen.SelfServe.Core;
using EvdaFen.SelfServe.ReturnLabelOrdering;

namespace EvdaFen.SelfServe.App.Features.ReturnLabels
{
    /// <summary>
    /// The draft return label order kept on the phone: the fields of <see cref="ReturnLabelOrder"/>
    /// plus what is shown while building it (the site name and each line's SKU and description).
    /// AsReturnLabelOrder gives the order that is sent.
    /// </summary>
    public class EnhancedReturnLabelOrder
    {
        public int FieldPersonId { get; set; }
        public int FieldCompanyId { get; set; }
        public int OrderType { get; set; }
        public FieldPersonOrderChannel OrderChannel { get; set; }
        public int DeliveryDestination { get; set; }
        public int? SiteId { get; set; }
        public string SiteName { get; set; }
        public Address Address { get; set; }
        public EnhancedOrderLineSummary[] EnhancedOrderLineSummaries { get; set; }

        /// <summary>
        /// Replaces the order lines and sets the order type from what is ordered: return labels
        /// when there are lines, black stripe labels when asked for, or both.
        /// </summary>
        public void SetOrderLines(EnhancedOrderLineSummary[] orderLineSummaries, bool includeBlackStripe)
        {
            EnhancedOrderLineSummaries = orderLineSummaries;

            var includeReturnLabels = orderLineSummaries != null && orderLineSummaries.Any();
            if (includeReturnLabels && includeBlackStripe)
            {
                OrderType = (int)ReturnLabelOrderType.ReturnAndBlackStripeLabels;
            }
            else if (includeReturnLabels)
            {
                OrderType = (int)ReturnLabelOrderType.ReturnLabels;
            }
            else if (includeBlackStripe)
            {
                OrderType = (int)ReturnLabelOrderType.BlackStripeLabels;
            }
            else
            {
                OrderType = 0;
            }
        }

        public bool IncludesReturnLabels() => OrderKind().IncludesReturnLabels();

        public bool IncludesBlackStripeLabels() => OrderKind().IncludesBlackStripeLabels();

        public bool DeliverToSiteRequested() => OrderKind().DeliverToSiteRequested();

        /// <summary>
        /// The order type and destination alone, so the sent order's rules answer for the draft.
        /// </summary>
        private ReturnLabelOrder OrderKind() => new ReturnLabelOrder
        {
            OrderType = OrderType,
            DeliveryDestination = DeliveryDestination
        };
    }
}
