/*
 * Loads every delivery for a list page, wraps each one in a DeliveryInfoView that picks its icon
 * and text color, and opens a detail page when a row is tapped. Init starts the load without
 * waiting for it and sets whether the collection-code button shows, based on configuration.
 * ListLoading is true while the load runs. SelectedDelivery is cleared on every tap. The
 * collection-code command asks the user once through a popup, saves a "continue" answer in user
 * preferences, and then records an analytics event and starts the OTA manager.
 */
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Services.UserPreferenceData;
using EvdaFen.SelfServe.App.Features.Deliveries.Detail;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Simulator;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.App.Workflows.OTA;
using Humanizer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.Deliveries.All
{
    public class AllDeliveriesViewModel : SecureViewModelBase
    {
        /// <summary>
        /// Used as the prefix of the method id in StartCollectionCodeFlow's debug log.
        /// </summary>
        private static string ClassName => "[AllDeliveriesViewModel]";
       
        private readonly IDeliveryInfoService _deliveryEntityService;
        private readonly IDynamicAccessConfigurationService _dynamicAccessConfigurationService;
        private readonly INavigationService _navigationService;
        private readonly IOtaManager _otaManager;
        private readonly ICollectionCodeConfigurationService _collectionCodeConfigurationService;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private readonly IModalService _modalService;
        private readonly IUserPreferenceService _userPreferenceService;
        private List<DeliveryInfoView> _deliveries;
        private bool _listLoading;
        private DeliveryInfoView _selectedDelivery;
        private ICommand _backCommand;
        private AsyncCommand<DeliveryInfoView> _deliveryTappedCommand;
        private bool _collectionCodeButtonVisible;

        public bool CollectionCodeButtonVisible
        {
            get => _collectionCodeButtonVisible;
            set => SetProperty(ref _collectionCodeButtonVisible, value);
        }

        public List<DeliveryInfoView> Deliveries
        {
            get => _deliveries;
            set => SetProperty(ref _deliveries, value);
        }

        public bool ListLoading
        {
            get => _listLoading;
            set => SetProperty(ref _listLoading, value);
        }


        public DeliveryInfoView SelectedDelivery
        {
            get => _selectedDelivery;
            set => SetProperty(ref _selectedDelivery, value);
        }

        public ICommand BackCommand
        {
            get => _backCommand;
            set => SetProperty(ref _backCommand, value);
        }

        public AsyncCommand<DeliveryInfoView> DeliveryTappedCommand
        {
            get => _deliveryTappedCommand;
            set => SetProperty(ref _deliveryTappedCommand, value);
        }

        public ICommand StartJobBasedCollectionCommand { get; set; }

        public AllDeliveriesViewModel(IDeliveryInfoService deliveryEntityService, 
                                    IDynamicAccessConfigurationService dynamicAccessConfigurationService,
                                    INavigationService navigationService,
                                    IOtaManager otaManager,
                                    ICollectionCodeConfigurationService collectionCodeConfigurationService,
                                    IAnalyticsAdapter analyticsAdapter,
                                    IModalService modalService,
                                    IUserPreferenceService userPreferenceService)
        {
            _deliveryEntityService = deliveryEntityService;
            _dynamicAccessConfigurationService = dynamicAccessConfigurationService;
            _navigationService = navigationService;
            _otaManager = otaManager;
            _collectionCodeConfigurationService = collectionCodeConfigurationService;
            _analyticsAdapter = analyticsAdapter;
            _modalService = modalService;
            _userPreferenceService = userPreferenceService;

            // Back returns straight to the root page, not just one page back.
            BackCommand = new AsyncCommand(navigationService.PopToRootAsync);
            DeliveryTappedCommand = new AsyncCommand<DeliveryInfoView>(DeliveryTapped);

            this.StartJobBasedCollectionCommand = CommandFactory.Create(async () =>
            {
                await this.StartCollectionCodeFlow();
            });

            PageTitle = Resources.LatestDeliveries_PageTitle;
        }

        /// <summary>
        /// LoadDeliveries is async void, so Init returns before Deliveries is filled.
        /// CollectionCodeButtonVisible is set right away, without waiting for the list.
        /// </summary>
        public override void Init(object initData)
        {
            base.Init(initData);

            LoadDeliveries();
            CollectionCodeButtonVisible = _collectionCodeConfigurationService.IsJobBasedSettingsOnAndFieldCompanyJobBasedEnabled();
        }

        /// <summary>
        /// Any exception from the fetch or the mapping is logged and swallowed. Deliveries then
        /// keeps its previous value, which is null on the first load.
        /// </summary>
        private async void LoadDeliveries()
        {
            ListLoading = true;

            try
            {
                var deliveries = await _deliveryEntityService.GetAllDeliveriesAsync(false);

                // Every delivery returned is wrapped in a view object and kept in the order the
                // service gives, with no filtering or sorting.
                this.Deliveries = deliveries.Select(x => new DeliveryInfoView(x)).ToList();
            }
            catch (System.Exception ex)
            {
                Logger.LogError($"{GetType().Name} - Unable to download delivery info - {ex.Message}");
            }

            // Runs after both success and a caught failure, so the loading indicator always turns
            // off.
            ListLoading = false;
        }

        private async Task ShowDeliveryDetails(Delivery selectedDelivery)
        {
            // Users the access service marks as dynamic get DynamicDeliveryDetailPage. Everyone
            // else gets DeliveryDetailPage with the same delivery.
            if (_dynamicAccessConfigurationService.UserIsDynamic())
            {
                await _navigationService.PushAsync(new DynamicDeliveryDetailPage(selectedDelivery));
            }
            else
            {
                await _navigationService.PushAsync(new DeliveryDetailPage(selectedDelivery));
            }
        }

        private async Task DeliveryTapped(DeliveryInfoView deliveryInfoView)
        {
            // The selection is cleared before the null check, so it is reset even when the tap
            // carries no item.
            SelectedDelivery = null;

            if (deliveryInfoView == null) { return; }
            
            await ShowDeliveryDetails(deliveryInfoView.Delivery);
        }

        private async Task StartCollectionCodeFlow()
        {
            var methodId = $"{ClassName}.[StartCollectionCodeFlow]";

            // Stays false when the popup is skipped, so afterwards only hasCollectionCode decides
            // whether the flow starts.
            var continueAndNotAskAnotherTime = false;
            var hasCollectionCode = _userPreferenceService.GetHasCollectionCode();

            // The question is shown only while no earlier "continue" has been stored. For example,
            // the first run shows the popup. Choosing Continue stores true, and later runs skip
            // the popup and start the flow directly. Choosing Cancel does nothing and asks again
            // next time.
            if(!hasCollectionCode)
            {
                continueAndNotAskAnotherTime = await _modalService.ShowPopupQuestionModal(
                    Resources.DynamicCollection_UseCollectionCodePopupTitle,
                    Resources.DynamicCollection_UseCollectionCodePopupMessage,
                    Resources.Common_Continue,
                    Resources.Common_Cancel);
            }

            if (continueAndNotAskAnotherTime || hasCollectionCode)
            {
                // The preference is written only when the user has just agreed, not when it was
                // already stored.
                if(continueAndNotAskAnotherTime)
                {
                    _userPreferenceService.StoreHasCollectionCode(true);
                }

                Logger.LogDebug($"{methodId} CollectionCodeCommand executed");
                _analyticsAdapter.TrackStartJobBasedFromAllDeliveriesPage();
                // Starting the OTA manager is the final step and runs only after the log and
                // analytics calls.
                _otaManager.Start();
            }
        }
    }

    /// <summary>
    /// Wraps a Delivery for display and works out its icon name and detail color from
    /// DeliveredSucessfully each time the property is read.
    /// </summary>
    public class DeliveryInfoView
    {
        public Delivery Delivery { get; private set; }

        public string Image
        {
            get
            {
                // A failed delivery shows the "yellow_exclaimation" image; a successful one shows
                // "selected_action".
                if (!Delivery.DeliveredSucessfully)
                {
                    return "yellow_exclaimation";
                }
                
                return "selected_action";
            }
        }

        public Color DetailColor
        {
            get
            {
                // Failed deliveries use the alert text color, so they stand out from successful
                // ones in the list.
                if (!Delivery.DeliveredSucessfully)
                {
                    return AppColors.AlertDetailTextColor;
                }

                return AppColors.NormalDetailTextColor;
            }
        }

        /// <summary>
        /// Stores the delivery as given. Delivery has a private setter, so it cannot change from
        /// outside after construction.
        /// </summary>
        public DeliveryInfoView(Delivery d)
        {

            Delivery = d;
        }
    }
}
