/*
 * Declares the app's analytics event set, with one method per event, grouped by area: app and
 * dynamic locker opening and closing, sign-in and sign-out, label orders, item verification, site
 * search, API data retrieval, Bluetooth diagnostics and scanning, the returns flow and home screen
 * navigation. Each method takes only the values recorded for its event. A generic TrackEvent takes
 * an event name, an optional string payload that defaults to null, and a trackUserAccountId flag
 * that defaults to true, for events without a dedicated method. Most returns events carry a Guid
 * flow id that ties them to one run of the returns flow.
 */
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Locks;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.ReturnConditioning;
using System;
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Common.Services.Analytics
{
    public interface IAnalyticsAdapter
    {
        // Bluetooth lock tracking
        void TrackAppLockerOpened(int seldavanSiteId, int seldavanDoorNumber, int lockId, int timeTaken);

        /// <summary>
        /// A close is identified by site and door number alone, with no lock id or time taken,
        /// unlike the open event above.
        /// </summary>
        void TrackAppLockerClosed(int siteId, int doorNumber);

        /// <summary>
        /// Carries a free-text reason string alongside the site and door pair.
        /// </summary>
        void TrackAppLockerAssumedClosed(int seldavanSiteId, int seldavanDoorNumber, string reason);

        /// <summary>
        /// Dynamic locker events are keyed on lock id; door number and field person id are
        /// nullable, so callers may pass null for either.
        /// </summary>
        void TrackDynamicAppLockerOpened(int lockId, int? doorNumber, int? fieldPersonId, int timeTaken);

        /// <summary>
        /// The reopen event takes no door number, only the lock, the optional field person and the
        /// time taken.
        /// </summary>
        void TrackDynamicAppLockerReOpened(int lockId, int? fieldPersonId, int timeTaken);

        /// <summary>
        /// The four dynamic open failure events share one signature: lock id, the locker's dynamic
        /// state, its firmware version as a Semver, and an optional field person id. The same
        /// context is therefore recorded whichever failure occurred.
        /// </summary>
        void TrackDynamicAppLockerOpenResultSignInFailed(
            int lockId,
            DynamicLockerState dynamicState,
            Semver firmwareVersion,
            int? fieldPersonId);

        void TrackDynamicAppLockerOpenResultUnableToConnect(
            int lockId,
            DynamicLockerState dynamicState,
            Semver firmwareVersion,
            int? fieldPersonId);

        void TrackDynamicAppLockerOpenError(
            int lockId,
            DynamicLockerState dynamicState,
            Semver firmwareVersion,
            int? fieldPersonId);

        void TrackDynamicAppLockerNoLongerAvailable(
            int lockId,
            DynamicLockerState dynamicState,
            Semver firmwareVersion,
            int? fieldPersonId);

        /// <summary>
        /// Closed and reclosed take only the lock id and an optional field person; the assumed
        /// variants add a reason string.
        /// </summary>
        void TrackDynamicAppLockerClosed(int lockId, int? fieldPersonId);

        void TrackDynamicAppLockerAssumedClosed(int lockId, string reason, int? fieldPersonId);

        void TrackDynamicAppLockerReClosed(int lockId, int? fieldPersonId);

        void TrackDynamicAppLockerAssumedReClosed(int lockId, string reason, int? fieldPersonId);

        void TrackNoSignalEncounteredDuringRefresh();

        // Sign in tracking
        void TrackSignInAttempt(string username);

        /// <summary>
        /// The sign-in attempt, failure and success events all identify the user by the username
        /// string.
        /// </summary>
        void TrackSignInFailed(string username);

        void TrackSignInSuccess(string username);

        // Sign out tracking
        void TrackSignOut(SignOutType signOutType);

        //App Data Updates
        void TrackAppDataUpdated();

        //Label order tracking
        void TrackReturnLabelOrderThresholdViolation();

        /// <summary>
        /// The label order events take no parameters, so they record only that the outcome
        /// happened.
        /// </summary>
        void TrackReturnLabelOrderPlaced();

        void TrackReturnLabelOrderCancelled();

        void TrackReturnLabelOrderFailed();

        //Verify item return tracking
        void TrackVerifyReturnSubmitted();

        void TrackVerifyReturnCancelled();

        void TrackVerifyReturnFailed();

        /// <summary>
        /// A return conditioning instance has started: its items are about to go into a locker.
        /// </summary>
        void TrackReturnsInitialised(ReturnItemsConditioningInstance returnsInstance);

        //Verify item collection tracking
        void TrackVerifyCollectSubmitted();

        void TrackVerifyCollectCancelled();

        void TrackVerifyCollectFailed();

        //Site search
        void TrackSiteSearchPerformed(string searchText);

        void TrackSiteSearchFailed(string searchText);

        void TrackSiteSearchSuccessful(string searchText);

        //Site details page
        void TrackDefaultSiteDetailsPageAccessed(int siteId);


        /// <summary>
        /// The alternative and default site details events both take the int site id of the page
        /// shown.
        /// </summary>
        void TrackAlternativeSiteDetailsPageAccessed(int siteId);

        //Platform services tracking
        void TrackCommonNotificationSoundProviderError(string audioFile);

        /// <summary>
        /// The map launch records both the site's id and its name.
        /// </summary>
        void TrackSiteLocationMapLaunched(int id, string name);

        //Api retrieval error tracking
        void TrackErrorRetrievingDataFromApi(string url, string reason, string typeName);

        /// <summary>
        /// The no-connectivity variant omits the reason string that the general retrieval error
        /// event takes.
        /// </summary>
        void TrackNoConnectivityRetrievingDataFromApi(string url, string typeName);

        /// <summary>
        /// The stale-data and no-data events identify the requested data only by type name. They
        /// are split by cause: disconnection, a non-success status code, or other retrieval issues,
        /// and the last has a stale variant only.
        /// </summary>
        void TrackStaleDataUsedDueToDisconnected(string typeName);

        void TrackNoDataAvailableDueToDisconnected(string typeName);

        void TrackStaleDataUsedDueToNotSuccessStatusCode(string typeName);

        void TrackNoDataAvailableDueToNotSuccessStatusCode(string typeName);

        void TrackStaleDataUsedDueToRetrievalIssues(string typeName);

        /// <summary>
        /// Takes a System.Type, whereas the surrounding retrieval events take a type name string.
        /// </summary>
        void TrackApiRetrievalError(Type type);

        /// <summary>
        /// The class constraint limits T to reference types; the whole cached result object is
        /// passed in.
        /// </summary>
        void TrackDataFromCache<T>(T cacheResult) where T : class;

        /// <summary>
        /// Has the same reference-type constraint as the cache event, for a result fetched from the
        /// API.
        /// </summary>
        void TrackDataFromApi<T>(T apiResult) where T : class;

        //Online help
        void TrackOnlineHelp();

        void TrackOnlineHelpFailure();

        //Bluetooth & LocationService diagnostic
        void TrackBluetoothPermissionsAndAdapterState(string operatingSystem,
                                                string bluetoothPermissionStatus,
                                                string bleAdapterState);

        /// <summary>
        /// The extended overload adds location service permission and state. All five arguments are
        /// strings, so only their order tells them apart: operating system first, location service
        /// state last.
        /// </summary>
        void TrackBluetoothPermissionsAndAdapterState(string operatingSystem,
                                                string locationServicePermissionStatus,
                                                string bluetoothPermissionStatus,
                                                string bleAdapterState,
                                                string locationServiceState);

        //Bluetooth scanning
        void TrackBluetoothScanComplete(List<AppLockLogData> appLockLogData, ScanTerminationReason scanTerminationReason);

        void TrackBluetoothScanRequested(int lockId);

        /// <summary>
        /// A call with no argument resolves to this overload with lockIds null; a single int
        /// argument selects the single-lock overload instead.
        /// </summary>
        void TrackBluetoothScanRequested(int[] lockIds = null);

        //Bluetooth lock processing
        void TrackLockProcessingComplete(List<AppLockLogData> appLockLogData);

        //Debug Log
        void TrackDebugLog(string message);

        //Page analytics
        void TrackPageAccessed(string pageName);

        //Sign In
        void TrackCantSignIn(bool successful);

        //Returns
        void TrackReturnsStart(Guid returnsFlowId);

        /// <summary>
        /// The retry event takes the same required flow Guid as the start event.
        /// </summary>
        void TrackReturnsTryAgain(Guid returnsFlowId);

        void TrackReturnsCancel(Guid returnsFlowId);

        void TrackReturnsBluetoothIsNotAvailable(Guid returnsFlowId);

        void TrackReturnsError(Guid returnsFlowId);

        /// <summary>
        /// These outcome events take an optional flow id that defaults to null, so they can be
        /// raised without one.
        /// </summary>
        void TrackReturnsNoLockersDetected(Guid? returnsFlowId = null);

        void TrackReturnsNoAvailableLockersAndNoConnectivity(Guid? returnsFlowId = null);

        void TrackReturnsNoAvailableLockersAndNoSiteData(Guid? returnsFlowId = null);

        void TrackReturnsNoAvailableLockersWithSiteData(Guid? returnsFlowId = null);

        void TrackReturnsHelperPageSearchAgain(Guid? returnsFlowId = null);

        void TrackReturnsAvailableLockersAndNoConnectivity(Guid? returnsFlowId = null);

        void TrackReturnsAvailableLockersAndNoSiteData(Guid? returnsFlowId = null);

        /// <summary>
        /// Requires a flow id, unlike its no-connectivity and no-site-data siblings.
        /// </summary>
        void TrackReturnsAvailableLockersWithSiteData(Guid returnsFlowId);

        void TrackReturnsAvailableAndPotentialLockersFound(Guid? returnsFlowId = null);

        /// <summary>
        /// Takes no flow id, as do the make-another-return and locker bank help icon events.
        /// </summary>
        void TrackReturnsLockerOpened();

        void TrackReturnsMakeAnotherReturn();

        void TrackReturnsOtherAvailableLockersNotInScan(Guid? returnsFlowId = null);

        void TrackReturnsNoOtherAvailableLockers(Guid? returnsFlowId = null);

        void TrackReturnsLockerBankHelpIcon();

        void TrackReturnsFindOtherLocations(Guid returnsFlowId);

        /// <summary>
        /// Identifies the locker by site id, door number and lock id, plus the key type used. Here
        /// the site id is a string, whereas the site events above take an int.
        /// </summary>
        void TrackReturnsPotentialLockerOpened(
            Guid returnsFlowId,
            string siteId,
            int doorNumber,
            int lockId,
            AppLockerKeyTypes keyType);

        /// <summary>
        /// Records the door size category as an int in place of the key type.
        /// </summary>
        void TrackReturnsPotentialLockerNotSuitable(
            Guid returnsFlowId,
            string siteId,
            int doorNumber,
            int lockId,
            int doorSizeCategory);

        void TrackReturnsDoorStillOpen(Guid returnsFlowId);

        void TrackReturnsComplete(Guid returnsFlowId);

        /// <summary>
        /// Adds a returns locker activity code to the same locker fields and size category.
        /// </summary>
        void TrackReturnsOpenedLockerIsNotSuitable(
            Guid returnsFlowId,
            string siteId,
            int doorNumber,
            int lockId,
            int doorSizeCategory,
            ReturnsLockerActivityCode returnsLockerActivityCode);

        /// <summary>
        /// Carries the source door open result alongside the locker fields and size category.
        /// </summary>
        void TrackReturnsPotentialLockerNotOpened(
            Guid returnsFlowId,
            string siteId,
            int doorNumber,
            int lockId,
            int doorSizeCategory,
            DoorOpenResult sourceDoorOpenResult);

        void TrackReturnsNoPotentialLockers(Guid returnsFlowId);

        void TrackReturnsVerifyFlowStarted(Guid returnsFlowId);

        void TrackReturnsVerifyFlowCompleted(Guid returnsFlowId);

        void TrackReturnsReturnMoreItems(Guid returnsFlowId);

        void TrackReturnsStopSearchingForLocker(Guid returnsFlowId);

        void TrackReturnsStopOpeningLocker(Guid returnsFlowId);

        // Home Screen pages
        void TrackStartJobBasedFromCollectionsCompletePage();

        /// <summary>
        /// The home screen events record which page a job-based flow was started from and take no
        /// parameters.
        /// </summary>
        void TrackStartJobBasedFromNoDeliveriesFoundPage();

        void TrackStartJobBasedFromAllDeliveriesPage();

        // Generic analytics events
        void TrackEvent(string eventName, Dictionary<string, string> payload = null, bool trackUserAccountId = true);
    }
}
