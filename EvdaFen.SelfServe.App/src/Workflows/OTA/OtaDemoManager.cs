/*
 * Implements IOtaManager as a scripted walk through the OTA collection pages with no network or
 * Bluetooth calls. Start fills in fixed codes, a three-item delivery list and a site, then shows
 * the hamburger-menu page. Most public actions just call ShowNextPage. That method looks at the
 * page the Shell currently presents and shows the page that follows it, with timed pauses on some
 * steps. SearchForDeliveriesError is the only state that changes the route: the first advance from
 * the add-details page reshows that page, and later advances take the error path.
 */
using System;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Features.OTA;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.Core;
using EvdaFen.SelfServe.Core.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Workflows.OTA
{
    public class OtaDemoManager :IOtaManager
    {
        private readonly IPageBuilder _pageBuilder;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// Builds a new success result on every read.
        /// </summary>
        public SiteDoorLockOpenResult LastOpenResult => new SiteDoorLockOpenResult(1, "12345", DoorOpenResult.Success);

        /// <summary>
        /// Raised only by ShowNextPage, between the searching page and the door-open page.
        /// </summary>
        public event EventHandler OpeningLock;
        
        public OtaDetails Deliveries { get; set; }

        /// <summary>
        /// Reset to false by Start and set to true by the first advance from the add-details page.
        /// Nothing else clears it, so every later advance from that page goes to the
        /// finding-details and error pages.
        /// </summary>
        public bool SearchForDeliveriesError { get; private set; }

        public string CompanyCode { get; private set; }

        public string CollectionCode { get; private set; }

        public Site Site { get; private set; }
        public List<Site> Sites => throw new NotImplementedException();

        private void OnOpeningLock(EventArgs e)
        {
            OpeningLock?.Invoke(this, e);
        }
        
        public OtaDemoManager(
            IPageBuilder pageBuilder,
            INavigationService navigationService)
        {
            _pageBuilder = pageBuilder;
            _navigationService = navigationService;
        }

        public void Start()
        {
            // Resetting the flag here means each run starts with one repeat of the add-details
            // page before the finding-details step.
            SearchForDeliveriesError = false;

            CompanyCode = "ABC";
            CollectionCode = "1234567890";

            var site = new NameAndId();
            site.Id = 17480;
            site.Name = "SITE0001 Example Street";

            // Uses the collection code assigned just above, so the codes must be set before the
            // delivery list is built.
            Deliveries = new OtaDetails(123, CollectionCode); 
            // Adds three deliveries, numbered 1 to 3, all in transit at the site id above and
            // stamped with the current time.
            Deliveries.Items.AddRange(new OtaDeliveryItem[]
            {
                new OtaDeliveryItem(site.Id, 1, OtaDeliveryStatus.InTransit, DateTime.Now),
                new OtaDeliveryItem(site.Id, 2, OtaDeliveryStatus.InTransit, DateTime.Now),
                new OtaDeliveryItem(site.Id, 3, OtaDeliveryStatus.InTransit, DateTime.Now)
            });

            Site = new Site
            {
                Address = new Address()
                {
                    Line1 = "SITE0001 Example Street",
                    PostalCode = "SOMETHING"
                }
            };

            // Replaces the main page rather than pushing one, which is where the scripted route
            // begins.
            ShowAddCollectionDetailsPage();
        }

        public void StartWithPrompt()
        {
            throw new NotImplementedException();
        }

        public void StartAgain()
        {
            // Not awaited, so any delays inside ShowNextPage run on after this method returns. The
            // same holds for CollectionsCompleteDone and RaiseViewOnMapEvent.
            ShowNextPage();
        }

        public async Task SearchForDeliveries(string companyCode, string collectionCode)
        {
            await ShowNextPage();
        }

        public async void CancelSearchForDeliveries()
        {
            await ShowNextPage();
        }

        public async Task Cancel()
        {
            await ShowNextPage();
        }

        public async void CancelOta()
        {
            await ShowNextPage();
        }

        public async void DoneOta()
        {
            await ShowNextPage();
        }

        public async Task StartOpeningLockersWithBruteForce()
        {
            await ShowNextPage();
        }

        public async Task StartOpeningLockers()
        {
            await ShowNextPage();
        }

        public async Task StopSearchingAsync()
        {
            await ShowNextPage();
        }

        public async Task DoorClosedContinue(bool checkIfOpen)
        {
            await ShowNextPage();
        }

        public void CollectionsCompleteDone()
        {
            ShowNextPage();
        }

        public  void RaiseViewOnMapEvent()
        {
            ShowNextPage();
        }

        private async Task ShowNextPage()
        {
            // Reads the visible page of the current Shell section. If there is no Shell, item,
            // section or presented page, currentPage is null, no branch matches and nothing
            // happens.
            var currentPage = (Shell.Current?.CurrentItem?.CurrentItem as IShellSectionController)?.PresentedPage;

            // Routes by page type. From the add-details page, the first advance reshows it and
            // later ones show finding details, wait 2 s, then show the retrieval error. The error
            // page goes to details found, and details found goes to Bluetooth unavailable. From
            // there the route runs through searching, door open, still open and collections
            // complete, ending at sign-in.
            if (currentPage is AddCollectionDetailsPage && !SearchForDeliveriesError)
            {
                SearchForDeliveriesError = true;

                ShowAddCollectionDetailsPage();
            }
            else if (currentPage is AddCollectionDetailsPage)
            {
                ShowFindingDeliveryDetailsPage();

                await Task.Delay(2000);

                ShowRetrieveDeliveryDetailsErrorPage();
            }
            else if (currentPage is RetrieveDeliveryDetailsErrorPage)
            {
                ShowRetrieveDeliveryDetailsPage();
            }
            else if (currentPage is DeliveryDetailsFoundPage)
            {
                ShowBluetoothIsNotAvailablePage();
            }
            else if (currentPage is BluetoothIsNotAvailablePage)
            {
                // Timeline from here: spinner at 0 s, OpeningLock raised at about 2 s, door-open
                // page at about 4 s.
                ShowSearchingForLockerPage();

                await Task.Delay(2000);

                OnOpeningLock(EventArgs.Empty);

                await Task.Delay(2000);

                ShowDoorOpenPage();
            }
            else if (currentPage is DoorOpeningPage)
            {
                // From the door-opening page the script jumps back to the delivery-details-found
                // page.
                ShowRetrieveDeliveryDetailsPage();
            }
            else if (currentPage is DoorOpenPage)
            {
                ShowDoorStillOpenPage();
            }
            else if (currentPage is DoorStillOpenPage)
            {
                ShowCollectionsCompletePage();
            }
            else if (currentPage is CollectionsCompletePage)
            {
                // The last step replaces the main page with sign-in. Any page type not listed
                // above leaves navigation unchanged.
                ShowSignInPagePage();
            }
        }

        private void ShowDoorStillOpenPage()
        {
            // The helpers pass this manager to the page builder. All of them use
            // DisplayAndRemovePrevious except the add-details and sign-in helpers, which replace
            // MainPage.
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.OTADoorStillOpenPage(this));
        }

        private void ShowBluetoothIsNotAvailablePage()
        {
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.OTABluetoothIsNotAvailable(this));
        }
        
        private void ShowDoorOpenPage()
        {
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.OTADoorOpenPage(this));
        }

        private void ShowAddCollectionDetailsPage()
        {
            // Despite the method name, this sets the hamburger-menu page as the main page. The
            // AddCollectionDetailsPage branches in ShowNextPage match only when the Shell presents
            // that page type.
            _navigationService.MainPage = _pageBuilder.OTAHamburgerMenu(this);
        }

        private void ShowSearchingForLockerPage()
        {
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.OTASpinnerPage(this));
        }

        private void ShowFindingDeliveryDetailsPage()
        {
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.OTAFindingDeliveryDetails(this));
        }

        private void ShowRetrieveDeliveryDetailsErrorPage()
        {
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.OTARetrieveDeliveryDetailsError(this));
        }

        private void ShowRetrieveDeliveryDetailsPage()
        {
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.OTADeliveryDetailsFound(this));
        }
        
        private void ShowCollectionsCompletePage()
        {
            _navigationService.DisplayAndRemovePrevious(_pageBuilder.OTACollectionsCompletePage(this));
        }

        private void ShowSignInPagePage()
        {
            // Replacing the main page here ends the scripted flow.
            _navigationService.MainPage = _pageBuilder.OTASignIn();
        }

        public async Task StopOpeningAsync()
        {
            await ShowNextPage();
        }

        public async Task DoorClosedContinue()
        {
            await ShowNextPage();
        }

        public async Task ContinueOpening()
        {
            await ShowNextPage();
        }
        public Task StartReopeningPreviousLockers()
        {
            throw new NotImplementedException();
        }

        public Task StartReopeningLastLockerOnly()
        {
            throw new NotImplementedException();
        }

        public Task DisplaySite(int siteId)
        {
            throw new NotImplementedException();
        }
    }
}
