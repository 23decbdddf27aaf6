/*
 * Declares a factory for the app's screens: every member returns a Xamarin.Forms Page, so callers
 * get pages from one place instead of constructing them. Members take either nothing or the data a
 * screen needs, such as a site id, a return item or a locker search result. In the reopen,
 * pick-up-my-delivery and OTA groups, nearly every page takes a manager object. A caller can
 * therefore hand one manager instance to each page of a group, and those pages read and change the
 * same state. The interface itself fixes no order of calls; it only returns pages.
 */
using System.Collections.Generic;
using EvdaFen.AppLockAccess;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows;
using EvdaFen.SelfServe.App.Workflows.OTA;
using EvdaFen.SelfServe.ReturnConditioning;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Core.PageManagement
{
    public interface IPageBuilder
    {
        Page Main();
        Page RefreshData();
        Page SignIn();
        Page ChangeConfig();
        Page OrderComplete();
        Page Returns();
        Page VerifyCollections();
        Page UserProfile();
        Page ReturnLabels();
        Page Deliveries();
        Page SiteDetails(int siteId);
        Page SiteLookup();
        Page AppLockerDoorOpening();
        Page ConfirmSubmit(CommonSubmitDataInstance submitDataInstance);
        Page CaptureTrackingNumber();
        Page ReturnItemDetails(ReturnItem returnItem);
        Page OpenDynamicCollection(IList<IAppLockModel> dynamicDoors, DoorOpenMode mode);
        Page PickUpMyDeliveries();
        /// <summary>
        /// availableLockersFound is a nullable bool that defaults to null, so it has three states:
        /// true, false, or not supplied. Calls made through this interface that omit the argument
        /// pass null, because C# takes a default value from the declaration on the type the call is
        /// made through.
        /// </summary>
        Page DropOffMyReturn(bool? availableLockersFound = null);
        Page HelpSupportMenu();
        Page TestCard();
        Page ScanSpike();
        Page DataTrial();
        Page OtherLockerBanks();
        /// <summary>
        /// initData is typed object, so the compiler checks nothing about it; the caller and the
        /// page must agree on its runtime type.
        /// </summary>
        Page OtherLockerBanksMsd(object initData);
        Page NoAvailableLockers();
        Page NoAvailableLockersMsd();
        Page FeatureToggles();
        Page UiDemos();
        Page UiDemo();

        /// <summary>
        /// These returns pages take the SuitableLockerFoundResult of a locker search, so the same
        /// result can be carried from one page to the next.
        /// </summary>
        Page SuitableReturnDoor(SuitableLockerFoundResult suitableLocker);
        Page LockerFoundMsd();
        /// <summary>
        /// The caller supplies the header title, so one spinner page type can be reused under
        /// different titles.
        /// </summary>
        Page ReturnsSpinnerPage(string pageHeaderTitle);
        Page ReturnsLockerOpenPage(SuitableLockerFoundResult suitableLockerFoundResult);
        Page BluetoothIsNotAvailablePage();
        Page ErrorPage();
        Page NoLockersFoundPage();
        Page LockersFoundPage();
        Page DoorStillOpen();
        Page ReturnsComplete();
        Page LockerNotSuitable(SuitableLockerFoundResult suitableLockerFoundResult);
        Page NotSuitableDoorStillOpen();
        Page VerifyReturnsLockerOpenPage(SuitableLockerFoundResult suitableLockerFoundResult);
        Page VerifyReturnsPage(SuitableLockerFoundResult suitableLockerFoundResult);
        Page LockerSearchMsdPage();
        Page ReopenBluetoothIsNotAvailablePage(IReopenLockerManager reopenLockerManager);
        Page ReopenLockerSearchPage(IReopenLockerManager reopenLockerManager);
        Page ReopenErrorPage(IReopenLockerManager reopenLockerManager);
        Page ReopenNoLockersFoundPage(IReopenLockerManager reopenLockerManager);
        Page ReopenLockersFoundPage(IReopenLockerManager reopenLockerManager);
        Page ReopenLockerReopenPage(IReopenLockerManager reopenLockerManager);
        Page ReopenErrorOpeningLockersPage(IReopenLockerManager reopenLockerManager);
        Page ReopenNoLockersOpenedPage(IReopenLockerManager reopenLockerManager);
        /// <summary>
        /// Besides the manager, this page takes the SiteDoorLockOpenResult of the door that was
        /// opened, giving it that specific outcome.
        /// </summary>
        Page ReopenLockerOpenPage(IReopenLockerManager reopenLockerManager, SiteDoorLockOpenResult doorOpenResult);
        Page ReopenDoorStillOpenPage(IReopenLockerManager reopenLockerManager);
        Page ReopenCompletePage(IReopenLockerManager reopenLockerManager);

        Page PickUpMyDeliveryBluetoothIsNotAvailablePage(IPickUpMyDeliveryManager pickUpMyDeliveryManager);
        Page PickUpMyDeliveryLockerSearchPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager);
        Page PickupMyDeliveryErrorPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager);
        Page PickUpMyDeliveryNoLockersFoundPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager);
        Page PickUpMyDeliveryErrorOpeningLockersPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager);
        Page PickUpMyDeliveryLockersFoundPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager);
        Page PickUpMyDeliveryLockerOpeningPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager);
        Page PickUpMyDeliveryNoLockersOpenedPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager);
        Page PickUpMyDeliveryLockerOpenPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager, SiteDoorLockOpenResult doorOpenResult);
        Page PickUpMyDeliveryDoorStillOpenPage(IPickUpMyDeliveryManager pickUpMyDeliveryManager);
        Page PickUpMyDeliveryCompletePage(IPickUpMyDeliveryManager pickUpMyDeliveryManager);

        /// <summary>
        /// OTA pages take an IOtaManager, except OTASignIn below, which takes no arguments.
        /// </summary>
        Page OTAAddCollectionDetails(IOtaManager otaManager);
        Page OTAFindingDeliveryDetails(IOtaManager otaManager);
        Page OTARetrieveDeliveryDetailsError(IOtaManager otaManager);
        Page OTADeliveryDetailsFound(IOtaManager otaManager);
        Page MultipleDeliverySitesPage(IOtaManager otaManager);
        Page OTAHamburgerMenu(IOtaManager otaManager);
        Page OTASignIn();
        Page OTASpinnerPage(IOtaManager otaManager);
        Page OTADoorOpenPage(IOtaManager otaManager);
        Page OTACollectionsCompletePage(IOtaManager otaManager);
        Page OTADoorStillOpenPage(IOtaManager otaManager);
        Page OTABluetoothIsNotAvailable(IOtaManager otaManager);
        Page OTADoorsNotFoundPage(IOtaManager otaManager);
        Page OTAErrorPage(IOtaManager otaManager);
        Page JobBasedSearchUsingCollectionCodePromptPage(IOtaManager otaManager);
    }
}
