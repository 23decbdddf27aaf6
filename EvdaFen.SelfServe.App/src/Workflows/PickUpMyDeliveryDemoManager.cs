/*
 * Drives a pick-up-my-delivery flow made only of page transitions. Most actions clear the
 * navigation stack and show the next page, passing this manager so pages can call back.
 * StartAgainAsync advances by checking the current page's type, so the same call leads to
 * different pages. A flag sends the first stop-opening back to the lockers list and later ones to
 * an error page until StartAsync clears it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Features.Dynamic;
using EvdaFen.SelfServe.App.Features.PickUpMyDelivery;
using EvdaFen.SelfServe.App.Services;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Workflows
{
    public class PickUpMyDeliveryDemoManager : IPickUpMyDeliveryManager
    {
        private readonly IPageBuilder _pageBuilder;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// This is set by the first StopOpeningAsync call and cleared only in StartAsync.
        /// </summary>
        private bool _stopOpeningTapped;

        public IList<DoorMultiStageSelectLabelOption> DoorOptions { get; set; }

        /// <summary>
        /// Each read of Locks constructs a new AppLocks.
        /// </summary>
        public AppLocks Locks => new AppLocks();

        public PickUpMyDeliveryDemoManager(
            IPageBuilder pageBuilder,
            INavigationService navigationService)
        {
            _pageBuilder = pageBuilder;
            _navigationService = navigationService;
        }

        public Task StartAsync()
        {
            _stopOpeningTapped = false;
            _navigationService.PopToRootAndDisplay(new BluetoothIsNotAvailablePage(this));

            return Task.CompletedTask;
        }

        /// <summary>
        /// The retry chain runs from BluetoothIsNotAvailable to LockerSearch, from Error to
        /// NoLockersFound to LockersFound, and from ErrorOpeningLockers to NoLockersOpened to
        /// LockerOpen, while PickUpsComplete goes home. Any other page leaves navigation unchanged.
        /// </summary>
        public Task StartAgainAsync()
        {
            var currentPage = _navigationService.CurrentPage;

            if (currentPage is BluetoothIsNotAvailablePage)
            {
                _navigationService.PopToRootAndDisplay(new LockerSearchPage(this));
            }
            else if (currentPage is ErrorPage)
            {
                _navigationService.PopToRootAndDisplay(new NoLockersFoundPage(this));
            }
            else if (currentPage is NoLockersFoundPage)
            {
                _navigationService.PopToRootAndDisplay(new LockersFoundPage(this));
            }
            else if (currentPage is ErrorOpeningLockersPage)
            {
                _navigationService.PopToRootAndDisplay(new NoLockersOpenedPage(this));
            }
            else if (currentPage is NoLockersOpenedPage)
            {
                var random = new Random();
                // Random.Next excludes its upper bound, so the door is 1 to 19 and the site 1 to
                // 99998.
                var doorNumber = random.Next(1, 20);
                var siteId = random.Next(1, 99999);

                // The 00000 format pads the site to five digits, so site 42 gives AB00042.
                var siteDoorLockOpenResult = new SiteDoorLockOpenResult(DoorOpenResult.Success)
                {
                    DoorNumber = doorNumber,
                    SiteExternalId = $"AB{siteId:00000}"
                };

                // LockerOpenPage takes a single argument, so the result and this manager travel
                // together in a tuple.
                var lockerOpenPageData = new Tuple<SiteDoorLockOpenResult, IPickUpMyDeliveryManager>(
                    siteDoorLockOpenResult,
                    this);

                _navigationService.PopToRootAndDisplay(new LockerOpenPage(lockerOpenPageData));
            }
            else if (currentPage is PickUpsCompletePage)
            {
                Done();
            }

            return Task.CompletedTask;
}

        public void Cancel()
        {
            ShowHomePage();
        }

        public Task StopSearchingAsync()
        {
            _navigationService.PopToRootAndDisplay(new ErrorPage(this));

            return Task.CompletedTask;
        }


        public Task OpenLockersAsync()
        {
            _navigationService.PopToRootAndDisplay(new LockerOpeningPage(this));

            return Task.CompletedTask;
        }

        /// <summary>
        /// The first call returns to LockersFoundPage, and any later call before StartAsync shows
        /// ErrorOpeningLockersPage.
        /// </summary>
        public Task StopOpeningAsync()
        {
            if (_stopOpeningTapped == false)
            {
                _stopOpeningTapped = true;
                _navigationService.PopToRootAndDisplay(new LockersFoundPage(this));
            }
            else
            {
                _navigationService.PopToRootAndDisplay(new ErrorOpeningLockersPage(this));
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// This always moves to DoorStillOpenPage, and OpeningCompleteConfirmedAsync then leads to
        /// PickUpsCompletePage.
        /// </summary>
        public Task OpeningCompleteAsync(bool openAnotherLocker)
        {
            _navigationService.PopToRootAndDisplay(new DoorStillOpenPage(this));

            return Task.CompletedTask;
        }

        public Task VerifyAsync()
        {
            ShowHomePage();

            return Task.CompletedTask;
        }

        public Task OpeningCompleteConfirmedAsync()
        {
            _navigationService.PopToRootAndDisplay(new PickUpsCompletePage(this));

            return Task.CompletedTask;
        }

        public void Done()
        {
            ShowHomePage();
        }

        /// <summary>
        /// Cancel, VerifyAsync and Done all end here, setting MainPage directly instead of calling
        /// PopToRootAndDisplay like the other transitions.
        /// </summary>
        private void ShowHomePage()
        {
            Page homePage = _pageBuilder.Main();
            _navigationService.MainPage = homePage;
        }
    }
}
