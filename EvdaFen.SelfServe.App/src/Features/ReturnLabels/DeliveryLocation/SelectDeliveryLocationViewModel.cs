/*
 * Builds the list of return-label delivery choices the user may pick from, then routes the chosen
 * one into the ordering service and on to order confirmation. Options come from the company's
 * return-label configuration combined with the signed-in user's site and home address, and are
 * built once when the view model is initialised. The site and home choices record a destination at
 * once; choosing another site instead parks a callback on App and opens a site lookup page first.
 * Cancelling clears both the ordering service and that callback before returning to the root page.
 */
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Features.Home;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.ReturnLabels.DeliveryLocation
{
    public class SelectDeliveryLocationViewModel : SecureViewModelBase
    {
        readonly IReturnLabelOrderingService _returnLabelOrderingService;
        readonly INavigationService _navigationService;

        /// <summary>
        /// Assigned only as a whole new list in DisplayOptions, never mutated in place, so each
        /// refresh goes through the property setter.
        /// </summary>
        List<DeliveryLocationOption> _deliveryLocationOptions;
        public ICommand CancelCommand { get; set; }

        public List<DeliveryLocationOption> DeliveryLocationOptions
        {
            get => _deliveryLocationOptions;
            set => SetProperty(ref _deliveryLocationOptions, value);
        }

        public SelectDeliveryLocationViewModel(IReturnLabelOrderingService returnLabelOrderingService, INavigationService navigationService)
        {
            _returnLabelOrderingService = returnLabelOrderingService;
            _navigationService = navigationService;

            CancelCommand = CommandFactory.Create(CancelOrder);
        }

        /// <summary>
        /// Options are built after base initialisation, once per Init call.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);
            DisplayOptions();
        }

        /// <summary>
        /// Resetting App.OnUseSelectedSite here stops a site callback parked by the other-site
        /// choice from surviving the cancelled order.
        /// </summary>
        private async void CancelOrder()
        {
            _returnLabelOrderingService.Clear();
            App.OnUseSelectedSite = null;
            await _navigationService.PopToRootAsync();
        }

        /// <summary>
        /// Holds at most two entries, site first and then home, and is empty when neither flag and
        /// its user data line up.
        /// </summary>
        void DisplayOptions()
        {
            var userInfo = Controller.UserInfo;
            var configuration = Controller.FieldCompanyConfiguration.ReturnLabelOrdering;

            var options = new List<DeliveryLocationOption>();

            // A locker option needs both the flag and a non-null site address, since the address
            // text becomes the option detail.
            if (configuration.DeliverToLockerEnabled && userInfo.SiteAddress() != null)
            {
                options.Add(new DeliveryLocationOption
                {
                    DeliveryDestination = DeliveryDestination.CurrentSite,
                    Title = userInfo.SiteName,
                    Detail = userInfo.SiteAddress().AsString(),
                    Image = "locker_action",
                });
            }

            if (configuration.DeliverToHomeAddressEnabled && userInfo.HasValidAddress())
            {
                options.Add(new DeliveryLocationOption
                {
                    DeliveryDestination = DeliveryDestination.HomeAddress,
                    Title = Resources.Common_HomeAddress,
                    Detail = userInfo.HomeAddress().AsString(),
                    Image = "homeaddress_action"
                });
            }

            DeliveryLocationOptions = options;
        }

        public void OnUserSelectedDeliveryOption(DeliveryDestination deliveryDestination)
        {
            var userInfo = App.Controller.UserInfo;
            switch (deliveryDestination)
            {
                case DeliveryDestination.CurrentSite:
                    // Passes 0 to AsInt when converting the site id.
                    var siteId = userInfo.SiteId.AsInt(0);

                    _returnLabelOrderingService.DeliverToSite(siteId, userInfo.SiteName, userInfo.SiteAddress(), true);
                    _navigationService.PushAsync(new ConfirmOrder.ConfirmReturnLabelOrder());
                    break;

                case DeliveryDestination.OtherSite:
                    // The stored callback records the given site with false, not the true used for
                    // the current site, then opens confirmation.
                    App.OnUseSelectedSite = site =>
                    {
                        _returnLabelOrderingService.DeliverToSite(site.Id, site.Name, site.Address, false);
                        _navigationService.PushAsync(new ConfirmOrder.ConfirmReturnLabelOrder());
                    };
                    _navigationService.PushAsync(new SiteLookup.SiteLookupPage());
                    break;

                case DeliveryDestination.HomeAddress:
                    _returnLabelOrderingService.DeliverToAddress(userInfo.HomeAddress(), true);
                    _navigationService.PushAsync(new ConfirmOrder.ConfirmReturnLabelOrder());
                    break;

                // Any destination not handled above, including undefined enum values, throws.
                default:
                    throw new ArgumentOutOfRangeException(nameof(deliveryDestination), deliveryDestination, null);
            }
        }
    }
}
