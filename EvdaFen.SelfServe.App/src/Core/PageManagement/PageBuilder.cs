/*
 * Factory behind IPageBuilder that creates the pages the app navigates to, grouped by flow: core
 * screens, returns, reopen, pick up my delivery and OTA. Every method builds a new page instance
 * on each call and passes its arguments straight into the page constructor, so no page is cached
 * or reused between navigations. A few results are wrapped in a NavigationPage so they carry their
 * own navigation stack and bar. Main gets a titled bar with refresh and home buttons, while
 * OrderComplete gets a bar with no items. Flow pages each receive the manager the caller passes,
 * so pages built with one manager instance share it.
 */
using System;
using System.Collections.Generic;
using EvdaFen.AppLockAccess;
using EvdaFen.Konnect.Core;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Controls.ToolBar;
using EvdaFen.SelfServe.App.Features.Confirmation;
using EvdaFen.SelfServe.App.Features.Deliveries.All;
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Features.Home;
using EvdaFen.SelfServe.App.Features.LockerDoors.ScanPage;
using EvdaFen.SelfServe.App.Features.OTA;
using EvdaFen.SelfServe.App.Features.PickUpMyDelivery;
using EvdaFen.SelfServe.App.Features.ReturnLabels.ListPage;
using EvdaFen.SelfServe.App.Features.Returns.CaptureTrackingNumber;
using EvdaFen.SelfServe.App.Features.Returns.DetailPage;
using EvdaFen.SelfServe.App.Features.Returns.MainPage;
using EvdaFen.SelfServe.App.Features.SignIn;
using EvdaFen.SelfServe.App.Features.SiteDetails;
using EvdaFen.SelfServe.App.Features.SiteLookup;
using EvdaFen.SelfServe.App.Features.TestCard;
using EvdaFen.SelfServe.App.Features.VerifyCollections;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.TestCard;
using EvdaFen.SelfServe.ReturnConditioning;
using Xamarin.Forms;
using EvdaFen.SelfServe.App.Features.DynamicCollections;
using EvdaFen.SelfServe.App.Features.DynamicReturns;
using EvdaFen.SelfServe.App.Features.Home;
using EvdaFen.SelfServe.App.Workflows;
using EvdaFen.SelfServe.App.Features.DynamicReopen;
using EvdaFen.SelfServe.App.Features.PickUpMyDelivery;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows.OTA;

namespace EvdaFen.SelfServe.App.Core.PageManagement
{
    public class PageBuilder : IPageBuilder
    {
        /// <summary>
        /// The home screen becomes the root of a NavigationPage carrying the application title,
        /// icon and the refresh and home toolbar buttons.
        /// </summary>
        public Page Main()
        {
            return AsRootWithNavigation(new HomePage());
        }

        /// <summary>
        /// Returned without a NavigationPage wrapper, like most builders here; how it is presented
        /// is up to the caller.
        /// </summary>
        public Page RefreshData()
        {
            return new RefreshDataPage();
        }

        /// <summary>
        /// Wrapped in its own NavigationPage, so sign-in gets a navigation bar and stack separate
        /// from the home root, and no toolbar buttons.
        /// </summary>
        public Page SignIn()
        {
            return new NavigationPage(new SignInPage());
        }

        public Page ChangeConfig()
        {
            return new ChangeConfigPage();
        }

        /// <summary>
        /// Uses the blank-bar wrapper, which also writes a debug log entry naming the page type.
        /// </summary>
        public Page OrderComplete()
        {
            return AsRootWithBlankNavigationBar(new OrderComplete());
        }

        public Page Returns()
        {
            return new ReturnsPage();
        }

        public Page VerifyCollections()
        {
            return new VerifyCollectionsMainPage();
        }

        public Page UserProfile()
        {
            return new UserProfile();
        }

        public Page ReturnLabels()
        {
            return new ReturnLabelListPage();
        }

        public Page Deliveries()
        {
            return new AllDeliveriesPage();
        }

        /// <summary>
        /// The site id is passed straight to the page with no range check here.
        /// </summary>
        public Page SiteDetails(int siteId)
        {
            return new SiteDetailsPage(siteId);
        }

        public Page SiteLookup()
        {
            return new SiteLookupPage();
        }

        public Page AppLockerDoorOpening()
        {
            return new AppLockerDoorOpeningPage();
        }

        /// <summary>
        /// Hands the caller's submit data instance to the confirmation page; this builder keeps no
        /// reference to it.
        /// </summary>
        public Page ConfirmSubmit(CommonSubmitDataInstance submitDataInstance)
        {
            return new ConfirmationPage(submitDataInstance);
        }

        public Page ReturnItemDetails(ReturnItem returnItem)
        {
            return new ReturnItemDetailsPage(returnItem);
        }

        public Page CaptureTrackingNumber()
        {
            return new CaptureTrackingNumberPage();
        }

        /// <summary>
        /// The door list and open mode both go to the page unchanged; an empty list is passed on as
        /// it is.
        /// </summary>
        public Page OpenDynamicCollection(IList<IAppLockModel> dynamicDoors, DoorOpenMode mode)
        {
            return new DynamicDoorOpeningPage(dynamicDoors, mode);
        }

        public Page PickUpMyDeliveries()
        {
            return new CollectionsLockerSearch();
        }

        /// <summary>
        /// Null, the default, is passed through unchanged, so the page can receive true, false or
        /// null.
        /// </summary>
        public Page DropOffMyReturn(bool? availableLockersFound = null)
        {
            return new ReturnsLockerSearch(availableLockersFound);
        }

        public Page HelpSupportMenu()
        {
            return new HelpSupportMenu();
        }

        /// <summary>
        /// Qualified with Features.TestCard so the page comes from that namespace rather than from
        /// the separately imported EvdaFen.SelfServe.App.TestCard.
        /// </summary>
        public Page TestCard()
        {
            return new Features.TestCard.TestCardPage();
        }

        public Page ScanSpike()
        {
            return new Features.TestCard.ScanSpike();
        }

        public Page OtherLockerBanks()
        {
            return new OtherLockerBanksPage();
        }

        /// <summary>
        /// The untyped init data is forwarded as it is; no type check happens in this builder.
        /// </summary>
        public Page OtherLockerBanksMsd(object initData)
        {
            return new OtherLockerBanksMsdPage(initData);
        }

        public Page NoAvailableLockers()
        {
            // The MSD variants are separate page types from the plain ones; choosing between them
            // is left to the caller.
            return new NoAvailableLockersPage();
        }

        public Page NoAvailableLockersMsd()
        {
            return new NoAvailableLockersMsdPage();
        }

        public Page DataTrial()
        {
            return new DataTrial();
        }

        public Page FeatureToggles()
        {
            return new FeatureTogglesPage();
        }

        public Page UiDemos()
        {
            return new UiDemosPage();
        }

        public Page UiDemo()
        {
            return new UiDemo();
        }

        /// <summary>
        /// Builds the titled root used by Main, with the title from Resources.ApplicationTitle and
        /// Icon.png as the image source.
        /// </summary>
        private NavigationPage AsRootWithNavigation(Page typeOfPage)
        {
            var navigationPage = new NavigationPage(typeOfPage)
            {
                Title = Resources.ApplicationTitle,
                IconImageSource = "Icon.png"
            };

            // Fixed automation ids let UI automation find these two buttons by name.
            var homeButton = new HomeButton() {AutomationId = "homeButton"};
            var refreshButton = new RefreshButton() {AutomationId = "refreshButton"};

            // Refresh is added before home, so it comes first in the ToolbarItems collection.
            navigationPage.ToolbarItems.Add(refreshButton);
            navigationPage.ToolbarItems.Add(homeButton);

            return navigationPage;
        }

        private NavigationPage AsRootWithBlankNavigationBar(Page page)
        {
            // Logs the page type and this method's name, for example
            // "OrderComplete.AsRootWithBlankNavigationBar"; the reflection lookup runs on every
            // call.
            App.Logger.LogDebug(page.GetType().Name + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);

            // Unlike AsRootWithNavigation, this sets no title, icon or toolbar items.
            var navigationPage = new NavigationPage(page);

            return navigationPage;
        }

        /// <summary>
        /// The suitable-locker result is also the input for the locker-open, not-suitable and
        /// verify pages below, each receiving exactly the object it is given.
        /// </summary>
        public Page SuitableReturnDoor(SuitableLockerFoundResult suitableLocker)
        {
            return new SuitableReturnDoorPage(suitableLocker);
        }

        public Page LockerFoundMsd()
        {
            return new LockerFoundMsdPage();
        }

        public Page LockerSearchMsdPage()
        {
            return new ReturnsLockerSearchMsdPage();
        }

        /// <summary>
        /// The header text is forwarded unchanged to the spinner page.
        /// </summary>
        public Page ReturnsSpinnerPage(string pageHeaderTitle)
        {
            return new ReturnsSpinnerPage(pageHeaderTitle);            
        }

        public Page ReturnsLockerOpenPage(SuitableLockerFoundResult suitableLockerFoundResult)
        {
            return new ReturnsLockerOpenPage(suitableLockerFoundResult);
        }

        /// <summary>
        /// The next five pages are qualified with Features.DynamicReturns because pages with the
        /// same names, such as ErrorPage and BluetoothIsNotAvailablePage, also exist under the
        /// reopen, pick up my delivery and OTA features.
        /// </summary>
        public Page BluetoothIsNotAvailablePage()
        {
            return new Features.DynamicReturns.BluetoothIsNotAvailablePage();
        }

        public Page ErrorPage()
        {
            return new Features.DynamicReturns.ErrorPage();
        }

        public Page NoLockersFoundPage()
        {
            return new Features.DynamicReturns.NoLockersFoundPage();
        }

        public Page LockersFoundPage()
        {
            return new Features.DynamicReturns.LockersFoundPage();
        }
        
        public Page DoorStillOpen()
        {
            return new Features.DynamicReturns.DoorStillOpenPage();
        }

        public Page ReturnsComplete()
        {
            return new ReturnsCompletePage();
        }

        public Page NotSuitableDoorStillOpen()
        {
            return new NotSuitableDoorStillOpenPage();
        }

        public Page LockerNotSuitable(SuitableLockerFoundResult suitableLockerFoundResult)
        {
            return new LockerNotSuitablePage(suitableLockerFoundResult);
        }

        public Page VerifyReturnsLockerOpenPage(SuitableLockerFoundResult suitableLockerFoundResult)
        {
            return new VerifyReturnsLockerOpenPage(suitableLockerFoundResult);
        }

        public Page VerifyReturnsPage(SuitableLockerFoundResult suitableLockerFoundResult)
        {
            return new VerifyReturnsPage(suitableLockerFoundResult);
        }

        // Reopen Pages - START

        public Page ReopenBluetoothIsNotAvailablePage(IReopenLockerManager reopenLockerManager)
        {
            // Each reopen page is handed the caller's IReopenLockerManager; building a flow's
            // pages with one instance gives them all the same manager.
            return new Features.DynamicReopen.BluetoothIsNotAvailablePage(reopenLockerManager);
        }

        public Page ReopenLockerSearchPage(IReopenLockerManager reopenLockerManager)
        {
            return new Features.DynamicReopen.LockerSearchPage(reopenLockerManager);
        }

        public Page ReopenErrorPage(IReopenLockerManager reopenLockerManager)
        {
            return new Features.DynamicReopen.ErrorPage(reopenLockerManager);
        }

        public Page ReopenNoLockersFoundPage(IReopenLockerManager reopenLockerManager)
        {
            return new Features.DynamicReopen.NoLockersFoundPage(reopenLockerManager);
        }

        public Page ReopenLockersFoundPage(IReopenLockerManager reopenLockerManager)
        {
            return new Features.DynamicReopen.LockersFoundPage(reopenLockerManager);
        }

        public Page ReopenLockerReopenPage(IReopenLockerManager reopenLockerManager)
        {
            return new Features.DynamicReopen.LockerReopenPage(reopenLockerManager);
        }

        public Page ReopenErrorOpeningLockersPage(IReopenLockerManager reopenLockerManager)
        {
            return new Features.DynamicReopen.ErrorOpeningLockersPage(reopenLockerManager);
        }

        public Page ReopenNoLockersOpenedPage(IReopenLockerManager reopenLockerManager)
        {
            return new Features.DynamicReopen.NoLockersOpenedPage(reopenLockerManager);
        }

        public Page ReopenLockerOpenPage(IReopenLockerManager reopenLockerManager, SiteDoorLockOpenResult doorOpenResult)
        {
            // Packs the door result and the manager into one Tuple, with the result as Item1 and
            // the manager as Item2, as the single argument this page takes.
            return new Features.DynamicReopen.LockerOpenPage(new Tuple<SiteDoorLockOpenResult, IReopenLockerManager>(doorOpenResult, reopenLockerManager));
        }

        public Page ReopenDoorStillOpenPage(IReopenLockerManager reopenLockerManager)
        {
            return new Features.DynamicReopen.DoorStillOpenPage(reopenLockerManager);
        }

        public Page ReopenCompletePage(IReopenLockerManager reopenLockerManager)
        {
            return new Features.DynamicReopen.ReopenCompletePage(reopenLockerManager);
        }

        // Reopen Pages - END

        // Pick Up My Delivery - START

        public Page PickUpMyDeliveryBluetoothIsNotAvailablePage(IPickUpMyDeliveryManager pickUpMyDeliveryManager)
        {
            // Pick-up pages use fully qualified names because most of them share simple names with
            // pages in the returns, reopen and OTA namespaces, all of which are imported here.
            return new EvdaFen.SelfServe.App.Features.PickUpMyDelivery.BluetoothIsNotAvailablePage(pickUpMyDeliveryManager);
        }

        public Page PickUpMyDeliveryLockerSearchPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager)
        {
            return new EvdaFen.SelfServe.App.Features.PickUpMyDelivery.LockerSearchPage(pickUpMyDeliveryManager);
        }

        public Page PickupMyDeliveryErrorPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager)
        {
            return new EvdaFen.SelfServe.App.Features.PickUpMyDelivery.ErrorPage(pickUpMyDeliveryManager);
        }

        public Page PickUpMyDeliveryNoLockersFoundPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager)
        {
            return new EvdaFen.SelfServe.App.Features.PickUpMyDelivery.NoLockersFoundPage(pickUpMyDeliveryManager);
        }

        public Page PickUpMyDeliveryErrorOpeningLockersPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager)
        {
            return new EvdaFen.SelfServe.App.Features.PickUpMyDelivery.ErrorOpeningLockersPage(pickUpMyDeliveryManager);
        }

        public Page PickUpMyDeliveryLockersFoundPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager)
        {
            return new EvdaFen.SelfServe.App.Features.PickUpMyDelivery.LockersFoundPage(pickUpMyDeliveryManager);
        }

        public Page PickUpMyDeliveryLockerOpeningPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager)
        {
            return new EvdaFen.SelfServe.App.Features.PickUpMyDelivery.LockerOpeningPage(pickUpMyDeliveryManager);
        }

        public Page PickUpMyDeliveryNoLockersOpenedPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager)
        {
            return new EvdaFen.SelfServe.App.Features.PickUpMyDelivery.NoLockersOpenedPage(pickUpMyDeliveryManager);
        }

        public Page PickUpMyDeliveryLockerOpenPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager, SiteDoorLockOpenResult doorOpenResult)
        {
            // Same Tuple packing as ReopenLockerOpenPage: door result first, pick-up manager
            // second.
            return new EvdaFen.SelfServe.App.Features.PickUpMyDelivery.LockerOpenPage(new Tuple<SiteDoorLockOpenResult, IPickUpMyDeliveryManager>(doorOpenResult, pickUpMyDeliveryManager));
        }

        public Page PickUpMyDeliveryDoorStillOpenPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager)
        {
            return new EvdaFen.SelfServe.App.Features.PickUpMyDelivery.DoorStillOpenPage(pickUpMyDeliveryManager);
        }

        public Page PickUpMyDeliveryCompletePage(IPickUpMyDeliveryManager pickUpMyDeliveryManager)
        {
            // The completion page for this flow is PickUpsCompletePage, which is named differently
            // from the builder method.
            return new EvdaFen.SelfServe.App.Features.PickUpMyDelivery.PickUpsCompletePage(pickUpMyDeliveryManager);
        }

        // Pick Up My Delivery - END

        // OTA - START

        public Page OTAAddCollectionDetails(IOtaManager otaManager)
        {
            // Wrapped in a NavigationPage, as is OTASignIn; the other OTA pages are returned bare.
            return new NavigationPage(new EvdaFen.SelfServe.App.Features.OTA.AddCollectionDetailsPage(otaManager));
        }

        public Page OTAFindingDeliveryDetails(IOtaManager otaManager)
        {
            return new EvdaFen.SelfServe.App.Features.OTA.FindingDeliveryDetailsPage(otaManager);
        }

        public Page OTARetrieveDeliveryDetailsError(IOtaManager otaManager)
        {
            return new EvdaFen.SelfServe.App.Features.OTA.RetrieveDeliveryDetailsErrorPage(otaManager);
        }

        public Page OTADeliveryDetailsFound(IOtaManager otaManager)
        {
            return new EvdaFen.SelfServe.App.Features.OTA.DeliveryDetailsFoundPage(otaManager);
        }

        /// <summary>
        /// Unlike its neighbours, this builder has no OTA prefix, but it builds the Features.OTA
        /// page from the same manager.
        /// </summary>
        public Page MultipleDeliverySitesPage(IOtaManager otaManager)
        {
            return new EvdaFen.SelfServe.App.Features.OTA.MultipleDeliverySitesPage(otaManager);
        }

        public Page OTAHamburgerMenu(IOtaManager otaManager)
        {
            return new HamburgerMenuPage(otaManager);
        }

        public Page OTASignIn()
        {
            return new NavigationPage(new OTASignInPage());
        }

        /// <summary>
        /// Builds DoorOpeningPage with the OTA manager despite the spinner name.
        /// </summary>
        public Page OTASpinnerPage(IOtaManager otaManager)
        {
            return new DoorOpeningPage(otaManager);
        }

        public Page OTADoorOpenPage(IOtaManager otaManager)
        {
            return new DoorOpenPage(otaManager);
        }

        public Page OTACollectionsCompletePage(IOtaManager otaManager)
        {
            return new CollectionsCompletePage(otaManager);
        }

        public Page OTADoorStillOpenPage(IOtaManager otaManager)
        {
            return new Features.OTA.DoorStillOpenPage(otaManager);
        }

        public Page OTABluetoothIsNotAvailable(IOtaManager otaManager)
        {
            return new EvdaFen.SelfServe.App.Features.OTA.BluetoothIsNotAvailablePage(otaManager);
        }

        /// <summary>
        /// The OTA not-found case builds NoDoorsFoundPage, a different type from the
        /// NoLockersFoundPage used by other flows.
        /// </summary>
        public Page OTADoorsNotFoundPage(IOtaManager otaManager)
        {
            return new NoDoorsFoundPage(otaManager);
        }

        public Page OTAErrorPage(IOtaManager otaManager)
        {
            return new EvdaFen.SelfServe.App.Features.OTA.ErrorPage(otaManager);
        }

        /// <summary>
        /// Also handed the OTA manager; the page type is taken from Features.OTA.
        /// </summary>
        public Page JobBasedSearchUsingCollectionCodePromptPage(IOtaManager otaManager)
        {
            return new Features.OTA.JobBasedSearchUsingCollectionCodePromptPage(otaManager);
        }

        // OTA - END
    }
}
