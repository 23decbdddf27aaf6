/*
 * Shows a pending return label order for confirmation, then submits or discards it. The order is
 * reloaded from the ordering service on Init, on every appearing and after a flagged line is
 * removed. If the service has no order, the user goes to the home page. Placing the order PUTs it
 * to the configured URL. A success clears the service and replaces the main page with the
 * order-complete page. A 403 response is read as a list of product ids over a threshold; those
 * lines are flagged, and tapping a flagged line removes it from the order. Cancelling clears the
 * service and pops back to the root page.
 */
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Features.RefreshData;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.ReturnLabels.ConfirmOrder
{
    public class ConfirmReturnLabelOrderModel : SecureViewModelBase
    {
        private readonly IReturnLabelOrderingService _returnLabelOrderingService;
        private readonly IAppConfiguration _configuration;
        private readonly IDataTransmissionService _dataTransmissionService;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly INavigationService _navigationService;
        private readonly IConnectivityService _connectivityService;
        private readonly IPageBuilder _pageBuilder;

        private EnhancedReturnLabelOrder _order;
        private bool _isSending;
        private bool _orderIsToSite;
        private bool _orderContainsBlackStripe;
        private bool _orderContainsReturnLabels;
        private EnhancedOrderLineSummary _selectedOrderLine;

        private ICommand _orderLineSelectedCommand;
        private ICommand _orderLineTappedCommand;
        private ICommand _placeOrderCommand;
        private ICommand _cancelOrderCommand;

        public EnhancedReturnLabelOrder Order
        {
            get => _order;

            set
            {
                // OrderIsToSite is recomputed only when a different order object is assigned;
                // InflateView never assigns null here.
                if (SetProperty(ref _order, value))
                {
                    OrderIsToSite = _order.DeliverToSiteRequested();
                }
            }
        }

        /// <summary>
        /// True for the whole of PlaceOrder, and reset in its finally block on every outcome.
        /// </summary>
        public bool IsSending
        {
            get => _isSending;
            set => SetProperty(ref _isSending, value);
        }

        public bool OrderIsToSite
        {
            get => _orderIsToSite;
            set => SetProperty(ref _orderIsToSite, value);
        }

        public bool OrderContainsBlackStripe
        {
            get => _orderContainsBlackStripe;
            set => SetProperty(ref _orderContainsBlackStripe, value);
        }

        public bool OrderContainsReturnLabels
        {
            get => _orderContainsReturnLabels;
            set => SetProperty(ref _orderContainsReturnLabels, value);
        }

        public EnhancedOrderLineSummary SelectedOrderLine
        {
            get => _selectedOrderLine;
            set => SetProperty(ref _selectedOrderLine, value);
        }


        public ICommand OrderLineSelectedCommand
        {
            get => _orderLineSelectedCommand;
            set => SetProperty(ref _orderLineSelectedCommand, value);
        }

        public ICommand OrderLineTappedCommand
        {
            get => _orderLineTappedCommand;
            set => SetProperty(ref _orderLineTappedCommand, value);
        }

        public ICommand PlaceOrderCommand
        {
            get => _placeOrderCommand;
            set => SetProperty(ref _placeOrderCommand, value);
        }

        public ICommand CancelOrderCommand
        {
            get => _cancelOrderCommand;
            set => SetProperty(ref _cancelOrderCommand, value);
        }

        public ConfirmReturnLabelOrderModel(
            IReturnLabelOrderingService returnLabelOrderingService,
            IAppConfiguration configuration,
            IDataTransmissionService dataTransmissionService,
            IAnalyticsAdapter analyticsAdapter,
            INavigationService navigationService,
            IConnectivityService connectivityService,
            IPageBuilder pageBuilder)
        {
            _returnLabelOrderingService = returnLabelOrderingService;
            _configuration = configuration;
            _dataTransmissionService = dataTransmissionService;
            _analyticsAdapter = analyticsAdapter;
            _navigationService = navigationService;
            _connectivityService = connectivityService;
            _pageBuilder = pageBuilder;

            OrderLineSelectedCommand = CommandFactory.Create<EnhancedOrderLineSummary>(OrderLineSelected);
            OrderLineTappedCommand = CommandFactory.Create<EnhancedOrderLineSummary>(OrderLineTapped);
            CancelOrderCommand = CommandFactory.Create(CancelOrder);
            PlaceOrderCommand = CommandFactory.Create(PlaceOrder);
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            InflateView();
        }

        /// <summary>
        /// A null order sends the user home and returns early, leaving the previous Order and its
        /// flags as they were.
        /// </summary>
        private void InflateView()
        {
            var order = _returnLabelOrderingService.GetEnhancedReturnLabelOrder();

            if (order is null)
            {
                Controller.ShowHomePage();
                return;
            }

            Order = order;
            OrderContainsReturnLabels = Order.IncludesReturnLabels();
            OrderContainsBlackStripe = Order.IncludesBlackStripeLabels();
        }

        /// <summary>
        /// Clears the stored order and App.OnUseSelectedSite before navigating, so the root page no
        /// longer sees that order state.
        /// </summary>
        private async void CancelOrder()
        {
            _analyticsAdapter.TrackReturnLabelOrderCancelled();
            _returnLabelOrderingService.Clear();
            App.OnUseSelectedSite = null;
            await _navigationService.PopToRootAsync();
        }

        /// <summary>
        /// The Endpoint is built from configuration and the Instance from the current Order, then
        /// sent with a PUT.
        /// </summary>
        private async void PlaceOrder()
        {
            IsSending = true;

            try
            {
                var request = new BasicSubmitDataInstance
                {
                    Endpoint = _configuration.ReturnLabelOrderUrl().AsUri(),
                    Instance = Order.AsReturnLabelOrder()
                };

                var response = await _dataTransmissionService.PutData(request);

                if (response.IsSuccessStatusCode)
                {
                    _returnLabelOrderingService.Clear();
                    _analyticsAdapter.TrackReturnLabelOrderPlaced();
                    _navigationService.MainPage = _pageBuilder.OrderComplete();
                }
                else if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    ProcessOrderThresholdViolation(response);
                    _analyticsAdapter.TrackReturnLabelOrderThresholdViolation();
                }
                else
                {
                    // Any other status is thrown so that the general catch below logs it and shows
                    // the generic retry message.
                    throw new Exception($"HttpStatusCode [{response.StatusCode}] retuened when PUTting Return Label order");
                }
            }
            catch (WebException webException)
            {
                Logger.LogError(webException.Message);
                _analyticsAdapter.TrackReturnLabelOrderFailed();

                Controller.DisplayPopUpMessage(_connectivityService.IsConnected
                    ? "Unable to place order. Please try again"
                    : "Unable to place order. Check internet connection");
            }
            catch (Exception exception)
            {
                Logger.LogError(exception.Message);
                _analyticsAdapter.TrackReturnLabelOrderFailed();
                Controller.DisplayPopUpMessage("Unable to place order. Please try again");
            }
            finally
            {
                IsSending = false;
            }
        }

        private void ProcessOrderThresholdViolation(HttpResponseMessage message)
        {
            try
            {
                // The body must be a JSON array of ints. For example, "[12,40]" flags every line
                // whose FieldCompanyProductId is 12 or 40. A body that is not such an array falls
                // to the catch and shows the processing error.
                var jsonString = message.Content.ReadAsStringAsync().Result;
                var ids = JsonConvert.DeserializeObject<int[]>(jsonString);

                var summaryLines = _order.EnhancedOrderLineSummaries
                                       .Where(x => ids.Contains(x.FieldCompanyProductId));
                foreach (var line in summaryLines)
                {
                    line.IsFlagged = true;
                }

                Controller.DisplayPopUpMessage(Resources.ReturnLabels_ThresholdExceeded);
            }
            catch (Exception e)
            {
                Logger.LogError(e.Message);
                Controller.DisplayPopUpMessage(Resources.Common_ProcessingError);
            }
        }

        /// <summary>
        /// After the line is removed, InflateView rebuilds Order and the label flags from the
        /// service's updated order.
        /// </summary>
        public void OnFlaggedItemTapped(EnhancedOrderLineSummary ret)
        {
            _returnLabelOrderingService.RemoveItem(ret);
            InflateView();
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Reloading on every appearing picks up changes made to the order while another page
            // was shown.
            InflateView();
        }

        /// <summary>
        /// Null selections are ignored; otherwise the selection is cleared so the row does not stay
        /// highlighted.
        /// </summary>
        private void OrderLineSelected(EnhancedOrderLineSummary selectedItem)
        {
            if (selectedItem is null)
            {
                return;
            }

            SelectedOrderLine = null;
        }

        /// <summary>
        /// Only flagged lines react to a tap; a tap on an unflagged line does nothing.
        /// </summary>
        private void OrderLineTapped(EnhancedOrderLineSummary tappedItem)
        {
            if (tappedItem.IsFlagged)
            {
                OnFlaggedItemTapped(tappedItem);
            }
        }
    }
}
