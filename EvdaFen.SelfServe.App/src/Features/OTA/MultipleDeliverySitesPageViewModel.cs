/*
 * View model for the page shown when a delivery spans several sites. Init reads the deliveries,
 * company code and known sites from the OTA manager that the base class took from the init data.
 * It turns each delivery item into a site row for DeliveryItems and then shows an informational
 * popup. Tapping a row asks the manager to show that site. Cancel restarts the OTA flow rather
 * than cancelling it.
 */
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows.OTA;
using EvdaFen.SelfServe.Core;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public class MultipleDeliverySitesPageViewModel : OtaViewModelBase
    {
        private OtaDetails _delivery;
        private string _companyCode;
        private IList<DisplayDeliveryItem> _deliveryItems;

        public OtaDetails Delivery
        {
            get => _delivery;
            set => SetProperty(ref _delivery, value);
        }
        public IList<DisplayDeliveryItem> DeliveryItems
        {
            get => _deliveryItems;
            set => SetProperty(ref _deliveryItems, value);
        }

        public string CompanyCode
        {
            get { return _companyCode; }
            set { SetProperty(ref _companyCode, value); }
        }

        private ICommand _siteTappedCommand;
        public ICommand SiteTappedCommand
        {
            get { return _siteTappedCommand; }
            set { SetProperty(ref _siteTappedCommand, value); }
        }

        private ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
            set { SetProperty(ref _cancelCommand, value); }
        }

        private ICommand _flyoutMenuCommand;
        public ICommand FlyoutMenuCommand
        {
            get { return _flyoutMenuCommand; }
            private set { SetProperty(ref _flyoutMenuCommand, value); }
        }
        public MultipleDeliverySitesPageViewModel(INavigationService navigationService)
        {
            // The tapped row's SiteId is forwarded to the manager; the flyout command opens the
            // navigation flyout.
            SiteTappedCommand = new AsyncCommand<DisplayDeliveryItem>(SiteTapped);
            FlyoutMenuCommand = CommandFactory.Create(() => navigationService.ToggleFlyoutState(true));
        }

        public override void Init(object initData)
        {
            // Must run first: it sets OtaManager, which every following line reads.
            base.Init(initData);

            Delivery = OtaManager.Deliveries;
            PageTitle = Resources.OTA_Delivery_Summary;
            // Upper-cased for display; stays null if the manager has no company code.
            CompanyCode = OtaManager.CompanyCode?.ToUpper();
            PopulateDisplayDeliveryItemsForDisplay();

            // Replaces the CancelOta command that base.Init just set, so Cancel calls StartAgain
            // on this page.
            CancelCommand = CommandFactory.Create(() => OtaManager.StartAgain());

            try
            {
                // An exception thrown by this DisplayAlert call is swallowed so the page still
                // finishes setting up.
                Application.Current.MainPage.DisplayAlert(Resources.OTA_MultipleSitesPopupTitle, Resources.OTA_MultipleSitesPopupText, Resources.OtherLockerBank_InfoCancelButton_Text);
            }
            catch { }
        }

        private async Task SiteTapped(DisplayDeliveryItem otaDeliveryItem)
        {
            await OtaManager.DisplaySite(otaDeliveryItem.SiteId);
        }
        
        /// <summary>
        /// Needs Delivery set by Init. Each delivery item whose SiteId matches a known site becomes
        /// one row with that site's name. Items with no match are dropped, as are all items when
        /// Sites is null. For example, three items where two match known sites give two rows.
        /// </summary>
        private void PopulateDisplayDeliveryItemsForDisplay()
        {
            var items = new List<DisplayDeliveryItem>();
            Delivery.Items.ForEach((di) =>
            {
                var site = OtaManager.Sites?.FirstOrDefault(s => s.Id == di.SiteId);
                if (site != null)
                {
                    items.Add(new DisplayDeliveryItem
                    {
                        SiteId = di.SiteId.Value,
                        SiteName = site.Name,
                        StatusDateTime = di.StatusDateTime
                    });
                }
            });
            // Assigned once at the end, so the bound list changes in one step.
            DeliveryItems = items;
        }
    }
}
