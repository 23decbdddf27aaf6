/*
 * Builds up an order held between calls. Label options are fetched per field company, and
 * BeginOrder starts from selected product ids, which may be null. The destination is set as a site
 * or an address, and the order is read back in plain or enhanced form. Clear and RemoveItem change
 * that held order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Core.Menus;
using EvdaFen.SelfServe.ReturnLabelOrdering;
using Address = EvdaFen.SelfServe.Core.Address;

namespace EvdaFen.SelfServe.App.Features.ReturnLabels
{
    public interface IReturnLabelOrderingService
    {
        Task<SelectLabelOption[]> GetReturnLabelsOptionsForCompany(int fieldCompanyId);
        Task<bool> BeginOrder(IEnumerable<int?> selectedProductIds);
        /// <summary>
        /// isDefaultSiteId defaults to true, as isDefaultHomeAddress does on the next line.
        /// </summary>
        void DeliverToSite(int siteId, string siteName, Address address, bool isDefaultSiteId = true);
        void DeliverToAddress(Address address, bool isDefaultHomeAddress = true);
        EnhancedReturnLabelOrder GetEnhancedReturnLabelOrder();
        ReturnLabelOrder GetReturnLabelOrder();
        void Clear();
        void RemoveItem(EnhancedOrderLineSummary ret);
    }
}
