/*
 * Drives return label ordering on top of one persisted in-progress order. It builds the selectable
 * labels from company configuration and the label list, turns a selection into order lines,
 * records the delivery destination, and returns the order either as stored or converted for
 * submission. Each mutating method reads the current instance, changes it and saves it back, so
 * later calls see earlier choices.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Core.Menus;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.Core;
using EvdaFen.SelfServe.ReturnLabelOrdering;

namespace EvdaFen.SelfServe.App.Features.ReturnLabels
{
    public class ReturnLabelOrderingService : IReturnLabelOrderingService
    {
        private readonly IInstanceService<EnhancedReturnLabelOrder> _instanceService;
        private readonly IEntityService<List<ReturnLabel>> _returnLabelListService;
        private readonly IApplicationController _applicationController;
        private readonly IConnectivityService _connectivityService;

        public ReturnLabelOrderingService(
            IInstanceService<EnhancedReturnLabelOrder> instanceService,
            IEntityService<List<ReturnLabel>> returnLabelListService,
            IApplicationController applicationController,
            IConnectivityService connectivityService)
        {
            _instanceService = instanceService;
            _returnLabelListService = returnLabelListService;
            _applicationController = applicationController;
            _connectivityService = connectivityService;
        }

        public async Task<SelectLabelOption[]> GetReturnLabelsOptionsForCompany(int fieldCompanyId)
        {
            var fieldCompanyConfig = _applicationController.FieldCompanyConfiguration;

            var rlOrderingConfig = fieldCompanyConfig.ReturnLabelOrdering;
            
            var selectLabelOptions = new List<SelectLabelOption>();
            // Labels are fetched only when label ordering is enabled; a null or empty list leaves
            // the options empty rather than failing.
            if (rlOrderingConfig.ReturnLabelOrderingEnabled)
            {
                var returnLabels = await _returnLabelListService.GetEntity(fieldCompanyId, false, "UserToken");
                if ((returnLabels != null) && (returnLabels.Any()))
                {
                    selectLabelOptions = returnLabels.Select(x => new SelectLabelOption
                    {
                        Title = x.Sku,
                        Detail = x.Description,
                        Id = x.FieldCompanyProductId
                    }).ToList();
                }
            }
            
            // The black stripe entry is appended with a null Id, which BeginOrder reads as the
            // black stripe choice; with only this flag on, the result is that single entry, and
            // with both flags off it is an empty array.
            if (rlOrderingConfig.BlackStripOrderingEnabled)
            {
                selectLabelOptions.Add(new SelectLabelOption
                {
                    Title = Resources.BlackStripe_ItemTitle,
                    Detail = Resources.BlackStripe_ItemDetail,
                    Id = null
                });
            }

            return selectLabelOptions.ToArray();
        }

        public async Task<bool> BeginOrder(IEnumerable<int?> selectedProductIds)
        {
            var returnLabelOrder = _instanceService.GetInstance();

            var fieldCompanyConfig = _applicationController.FieldCompanyConfiguration;

            var qty = (short) fieldCompanyConfig.ReturnLabelOrdering.DefaultReturnLabelOrderQuantity;

            var ids = selectedProductIds.ToList();

            // Starts empty, so a selection holding only the null black stripe id still saves an
            // order with no lines.
            Features.ReturnLabels.EnhancedOrderLineSummary[] summaries = new Features.ReturnLabels.EnhancedOrderLineSummary[0];
            if (ids.Any(x => x.HasValue))
            {
                // Passes true as the second argument when the device reports no connection, unlike
                // the options lookup, which passes false.
                var returnLabels =
                    await _returnLabelListService.GetEntity(returnLabelOrder.FieldCompanyId,
                        !_connectivityService.IsConnected, "UserToken");

                if (returnLabels == null)
                {
                    // Nothing is saved on this path, and it is the only way the method returns
                    // false.
                    return false;
                }

                // Lines follow the fetched list's order and include only products found in it, so
                // unknown ids are dropped and repeated ids add no lines. Example: ids {5, null}
                // with labels 5 and 7 gives one line for product 5 at the default quantity.
                summaries = returnLabels
                    .Where(x => ids.Contains(x.FieldCompanyProductId))
                    .Select(x => new Features.ReturnLabels.EnhancedOrderLineSummary
                    {
                        FieldCompanyProductId = x.FieldCompanyProductId,
                        Qty = qty,
                        Description = x.Description,
                        Sku = x.Sku
                    }).ToArray();
            }

            // The second argument is true when any null id, the black stripe option, was selected.
            returnLabelOrder.SetOrderLines(summaries, ids.Any(x=>!x.HasValue));

            await _instanceService.Save(returnLabelOrder);

            return true;
        }

        public void DeliverToSite(int siteId, string siteName, EvdaFen.SelfServe.Core.Address address, bool isDefaultSiteId = true)
        {
            var instance = _instanceService.GetInstance();

            // The default flag chooses between CurrentSite and OtherSite; site id, name and
            // address are all overwritten.
            instance.DeliveryDestination = isDefaultSiteId ? (int)EvdaFen.Enums.DeliveryDestination.CurrentSite : (int)EvdaFen.Enums.DeliveryDestination.OtherSite;
            instance.SiteId = siteId;
            instance.Address = address;
            instance.SiteName = siteName;

            _instanceService.Save(instance);
        }

        public void DeliverToAddress(EvdaFen.SelfServe.Core.Address address, bool isDefaultHomeAddress = true)
        {
            var instance = _instanceService.GetInstance();

            instance.DeliveryDestination = isDefaultHomeAddress ? (int)EvdaFen.Enums.DeliveryDestination.HomeAddress : (int)EvdaFen.Enums.DeliveryDestination.OtherAddress;
            // Clears the site fields so an earlier DeliverToSite choice doesn't linger once an
            // address is chosen.
            instance.SiteId = null;
            instance.SiteName = string.Empty;
            instance.Address = address;

            _instanceService.Save(instance);
        }

        public EnhancedReturnLabelOrder GetEnhancedReturnLabelOrder() => _instanceService.GetInstance();

        /// <summary>
        /// Converted on each call, so later changes to the instance aren't reflected in an order
        /// returned earlier.
        /// </summary>
        public ReturnLabelOrder GetReturnLabelOrder() => _instanceService.GetInstance().AsReturnLabelOrder();

        public void Clear()
        {
            _instanceService.Clear();
        }

        public void RemoveItem(Features.ReturnLabels.EnhancedOrderLineSummary ret)
        {
            var enhancedReturnLabelOrder = _instanceService.GetInstance();
            var summaries = enhancedReturnLabelOrder.EnhancedOrderLineSummaries;

            // Removes every line with the same product id; matching is by id only, so ret need not
            // be the same object.
            summaries = summaries.Where(x => x.FieldCompanyProductId != ret.FieldCompanyProductId).ToArray();

            if (summaries.Any())
            {
                enhancedReturnLabelOrder.EnhancedOrderLineSummaries = summaries;
                _instanceService.Save(enhancedReturnLabelOrder);
            }
            else
            {
                // When no lines remain, the whole stored order is cleared, including delivery
                // details, instead of saving an empty line array.
                _instanceService.Clear();
            }
        }
    }
}
