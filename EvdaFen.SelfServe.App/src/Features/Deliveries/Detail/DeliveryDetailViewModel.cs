/*
 * Shows one delivery's details. Init takes the delivery handed over by navigation and assigns it
 * through the Delivery property. That setter then looks up the delivery's site through the entity
 * service and stores the result in Site. Commands built in the constructor pop the page, push a
 * site details page for the loaded site, and clear a chosen delivery item. The setter starts the
 * site lookup but does not await it, so Site fills in some time after Delivery has been set.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Features.SiteDetails;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.Core;
using Delivery = EvdaFen.SelfServe.App.Common.Models.Delivery;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.Deliveries.Detail
{
    public class DeliveryDetailViewModel : SecureViewModelBase
    {
        private readonly IEntityService<Site> _siteEntityService;
        private readonly INavigationService _navigationService;
        private readonly IConnectivityService _connectivityService;

        private ICommand _showSiteDetailsCommand;
        private ICommand _deliveryItemSelectedCommand;
        /// <summary>
        /// Protected and read directly by LoadSiteDetails, rather than through the Delivery
        /// property.
        /// </summary>
        protected Delivery _delivery;
        private Site _site;
        private DeliveryItem _selectedDeliveryItem;

        public ICommand ShowSiteDetailsCommand
        {
            get => _showSiteDetailsCommand;
            set => SetProperty(ref _showSiteDetailsCommand, value);
        }

        public ICommand DeliveryItemSelectedCommand
        {
            get => _deliveryItemSelectedCommand;
            set => SetProperty(ref _deliveryItemSelectedCommand, value);
        }

        public Delivery Delivery
        {
            get => _delivery;
            // The site is reloaded on every assignment, because LoadSiteDetails runs whatever
            // SetProperty decides, even when the value is unchanged.
            set
            {
                SetProperty(ref _delivery, value);
                LoadSiteDetails();
            }
        }

        public Site Site
        {
            get => _site;
            set => SetProperty(ref _site, value);
        }
        public DeliveryItem SelectedDeliveryItem
        {
            get => _selectedDeliveryItem;
            set => SetProperty(ref _selectedDeliveryItem, value);
        }

        public DeliveryDetailViewModel(IEntityService<Site> siteEntityService, INavigationService navigationService, IConnectivityService connectivityService)
        {
            _siteEntityService = siteEntityService;
            _navigationService = navigationService;
            _connectivityService = connectivityService;
            PageTitle = Resources.Common_DeliveryDetails;
            CancelCommand = CommandFactory.Create(() => _navigationService.PopAsync());
            // Does nothing while Site is still null, meaning before the lookup has finished or
            // when it returned null.
            ShowSiteDetailsCommand = CommandFactory.Create(() =>
            {
                if (Site != null)
                    _navigationService.PushAsync(new SiteDetailsPage(Site.Id));
            });
            DeliveryItemSelectedCommand = CommandFactory.Create<DeliveryItem>(DeliveryItemSelected);
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Anything that is not a Delivery becomes null here, and that null still goes through
            // the setter.
            Delivery = initData as Delivery;
        }

        /// <summary>
        /// Uses the site id of the current delivery and passes true as the second argument whenever
        /// the connectivity service reports no connection.
        /// </summary>
        protected async Task LoadSiteDetails()
        {
            Site = await _siteEntityService.GetEntity(_delivery.Site.Id, !_connectivityService.IsConnected);
        }
        private void DeliveryItemSelected(DeliveryItem selectedItem)
        {
            // A null item is ignored. A non-null one is only cleared from SelectedDeliveryItem and
            // is not used in any other way.
            if (selectedItem == null) return;

            SelectedDeliveryItem = null;
        }
    }
}
