/*
 * Fetches the latest delivery, all deliveries or the items to collect, with an optional refresh.
 * It deletes stored delivery data and sets a collection state per site and byte door number.
 */
using EvdaFen.SelfServe.App.Common.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeliveryItem = EvdaFen.SelfServe.Core.DeliveryItem;

namespace EvdaFen.SelfServe.App.Common.Services
{
    public interface IDeliveryInfoService
    {
        Task<Delivery> GetLatestDeliveryAsync();
        Task<IList<Delivery>> GetAllDeliveriesAsync(bool refresh = false);
        void Delete();
        void SetCollectionState(int siteId, byte doorNumber, DeliveryCollectionState state);
        Task<IList<DeliveryItem>> GetAllDeliveryItemsToCollectAsync(bool refresh = false);
    }
}
