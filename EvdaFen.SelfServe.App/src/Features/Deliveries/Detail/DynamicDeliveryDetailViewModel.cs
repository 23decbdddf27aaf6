/*
 * Replaces the base view model's Delivery property with one that also builds two lists from the
 * delivery's items, sorted by door number: the distinct door numbers, and the items themselves.
 */
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.Core;
using Delivery = EvdaFen.SelfServe.App.Common.Models.Delivery;
using System.Collections.Generic;
using System.Linq;

namespace EvdaFen.SelfServe.App.Features.Deliveries.Detail
{
    public class DynamicDeliveryDetailViewModel : DeliveryDetailViewModel
    {

        /// <summary>
        /// Declared with new rather than override, so code holding a DeliveryDetailViewModel
        /// reference reads the base Delivery instead of this one.
        /// </summary>
        public new Delivery Delivery
        {
            get => _delivery;
            set
            {
                // Both derived lists are rebuilt on every read, so raising these notifications is
                // what makes bindings refresh.
                if (SetProperty(ref _delivery, value))
                {
                    LoadSiteDetails();
                    OnPropertyChanged(nameof(DeliveryItems));
                    OnPropertyChanged(nameof(DeliveryDoors));
                }
            }
        }

        /// <summary>
        /// Null when there is no delivery or no item list; for example, doors 3, none, 1, 3 give
        /// [1, 3].
        /// </summary>
        public List<byte> DeliveryDoors => Delivery?.DeliveryItems?.Where(di => di.DoorNumber.HasValue)
                                            .Select(di => di.DoorNumber.Value)
                                            .Distinct()
                                            .OrderBy(dn => dn)
                                            .ToList();

        /// <summary>
        /// Sorting descending on HasValue puts items with a door first; items without a door keep
        /// their original order, since LINQ ordering is stable.
        /// </summary>
        public List<DeliveryItem> DeliveryItems => Delivery?.DeliveryItems?.OrderByDescending(di => di.DoorNumber.HasValue)
                                            .ThenBy(di => di.DoorNumber)
                                            .ToList();

        public DynamicDeliveryDetailViewModel(
           IEntityService<Site> siteEntityService,
           INavigationService navigationService,
           IConnectivityService connectivityService) : base(
              siteEntityService,
              navigationService,
              connectivityService)
        {
        }

    }
}
