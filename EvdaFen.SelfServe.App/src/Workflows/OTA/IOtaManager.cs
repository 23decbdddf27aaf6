using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Workflows.OTA
{
    /// <summary>
    /// 4/3rd Party pickup
    /// </summary>
    public interface IOtaManager
    {
        /// <summary>
        /// True when the last delivery search failed.
        /// </summary>
        bool SearchForDeliveriesError { get; }

        /// <summary>
        /// Deliveries found by the last search.
        /// </summary>
        OtaDetails Deliveries { get; }

        /// <summary>
        /// Company code from the last search.
        /// </summary>
        string CompanyCode { get; }
            
        /// <summary>
        /// Collection code from the last search.
        /// </summary>
        string CollectionCode { get; }

        Site Site { get; }

        List<Site> Sites { get; }

        /// <summary>
        /// Result of the most recent lock opening.
        /// </summary>
        SiteDoorLockOpenResult LastOpenResult { get; }

        /// <summary>
        /// Raised when a lock starts opening.
        /// </summary>
        event EventHandler OpeningLock;

        void Start();

        void StartWithPrompt();

        void StartAgain();

        void CancelOta();

        void DoneOta();

        /// <summary>
        /// Cancel the workflow, and ensure any Done event is not raised.
        /// Normally called automatically by our Cancel workflow or not at all.
        /// </summary>
        /// <returns>Task that completes when the Cancel has been handled.</returns>
        Task Cancel();

        /// <summary>
        /// Looks up deliveries for a company and collection code; the codes and results are kept in
        /// the properties above.
        /// </summary>
        Task SearchForDeliveries(string companyCode, string collectionCode);

        Task DisplaySite(int siteId);

        void CancelSearchForDeliveries();

        Task StartOpeningLockers();

        /// <summary>
        /// Opens the lockers by a second route from StartOpeningLockers.
        /// </summary>
        Task StartOpeningLockersWithBruteForce();

        Task StopSearchingAsync();

        Task StopOpeningAsync();

        Task DoorClosedContinue();

        Task ContinueOpening();

        void CollectionsCompleteDone();

        void RaiseViewOnMapEvent();

        /// <summary>
        /// Reopens lockers used earlier in this collection.
        /// </summary>
        Task StartReopeningPreviousLockers();

        /// <summary>
        /// Reopens only the last locker opened.
        /// </summary>
        Task StartReopeningLastLockerOnly();
    }
}
