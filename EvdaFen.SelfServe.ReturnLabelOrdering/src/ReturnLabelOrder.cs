/*
 * Holds one self-serve request for return labels, black stripe labels or both, with who ordered,
 * which products and quantities, and where to deliver them. The order type and delivery
 * destination are kept as plain integers and cast to enums when the helper methods are called, to
 * tell which label kinds are included and whether delivery goes to a site or an address. ToString
 * builds multi-line text from the header fields, then adds the line summaries.
 */
using System.Linq;
using System.Text;
using EvdaFen.Enums;
using EvdaFen.SelfServe.Core;

namespace EvdaFen.SelfServe.ReturnLabelOrdering
{
    public class OrderLineSummary
    {
        public int FieldCompanyProductId { get; set; }
        public short Qty { get; set; }

        public override string ToString()
        {
            return string.Format("FieldCompanyProductId : {0}, Qty : {1}"
                , FieldCompanyProductId
                , Qty);
        }
    }

    public class ReturnLabelOrder
    {
        public int FieldPersonId { get; set; }
        public int FieldCompanyId { get; set; }
        /// <summary>
        /// This is cast to ReturnLabelOrderType on each call, so a value that matches no enum
        /// member makes both Includes methods return false.
        /// </summary>
        public int OrderType { get; set; }
        public OrderLineSummary[] OrderLineSummaries { get; set; }

        public int DeliveryDestination { get; set; }

        public int? SiteId { get; set; }

        public Address Address { get; set; }

        public FieldPersonOrderChannel OrderChannel { get; set; }

        /// <summary>
        /// ReturnAndBlackStripeLabels counts in both Includes methods, so a combined order returns
        /// true here and in IncludesBlackStripeLabels.
        /// </summary>
        public bool IncludesReturnLabels()
        {
            var orderType = (ReturnLabelOrderType)OrderType;
            return orderType == ReturnLabelOrderType.ReturnAndBlackStripeLabels ||
                   orderType == ReturnLabelOrderType.ReturnLabels;
        }

        public bool IncludesBlackStripeLabels()
        {
            var orderType = (ReturnLabelOrderType)OrderType;
            return orderType == ReturnLabelOrderType.ReturnAndBlackStripeLabels ||
                   orderType == ReturnLabelOrderType.BlackStripeLabels;
        }

        /// <summary>
        /// CurrentSite and OtherSite mean a site, HomeAddress and OtherAddress mean an address; any
        /// other value makes both methods false.
        /// </summary>
        public bool DeliverToSiteRequested()
        {
            var destination = (DeliveryDestination)DeliveryDestination;
            return destination == EvdaFen.Enums.DeliveryDestination.CurrentSite ||
                   destination == EvdaFen.Enums.DeliveryDestination.OtherSite;
        }

        public bool DeliverToAddressRequested()
        {
            var destination = (DeliveryDestination)DeliveryDestination;
            return destination == EvdaFen.Enums.DeliveryDestination.HomeAddress ||
                   destination == EvdaFen.Enums.DeliveryDestination.OtherAddress;
        }

        public override string ToString()
        {
            var results = new StringBuilder("Return Label Order \n");
            results.AppendLine(string.Format("FieldPersonId : {0}", FieldPersonId));
            results.AppendLine(string.Format("FieldCompanyId : {0}", FieldCompanyId));
            results.AppendLine(string.Format("OrderType : {0} ({1})", OrderType, (ReturnLabelOrderType)OrderType));
            results.AppendLine(string.Format("OrderChannel : {0}", OrderChannel));
            results.AppendLine(string.Format("DeliveryDestination : {0} ({1})", DeliveryDestination,
                (EvdaFen.Enums.DeliveryDestination)DeliveryDestination));
            // A null SiteId prints as empty text after the colon.
            results.AppendLine(string.Format("SiteId : {0} ", SiteId));
            results.AppendLine(Address != null ? string.Format("Address : {0}", Address) : "No address specified");
            // A null or empty array returns early, so the summaries heading is left out.
            if (OrderLineSummaries == null || !OrderLineSummaries.Any())
                return results.ToString();

            results.AppendLine("\tOrder Line Summaries:");
            foreach (var orderLineSummary in OrderLineSummaries)
            {
                // The tab indents each summary's own ToString text under the heading.
                results.AppendLine(string.Format("\t{0}",orderLineSummary));
            }

            return results.ToString();
        }
    }
}
