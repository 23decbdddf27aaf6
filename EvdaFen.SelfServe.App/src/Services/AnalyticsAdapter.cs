/*
 * Turns app events into named analytics events with string-keyed payloads. Covered events include
 * locker opens and closes, sign-in, returns-flow steps, site searches, data-retrieval outcomes and
 * Bluetooth scans. Most public methods build a dictionary from their arguments, putting
 * placeholders such as Anonymous, NULL or Unknown in place of absent values. They pass it to
 * TrackEvent under their own method name or a fixed event name. TrackEvent strips Track from that
 * name, stamps a UTC time and, unless told not to, the user account id, sets the sink's user id to
 * the signed-in email and forwards the event. Returns-flow events go through TrackReturnsEvent to
 * attach a flow id, and scan and lock-processing results are split into pages of at most
 * LocksPerPayload locks that share one reference GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.AppLockAccess;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.Core.AppLocker;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Locks;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.ReturnConditioning;
using EvdaFen.Enums;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Holds no state beyond the three injected dependencies and the constants below, so every call
    /// builds a fresh payload and sends it through TrackEvent.
    /// </summary>
    public class AnalyticsAdapter : IAnalyticsAdapter
    {
        /// <summary>
        /// Receives every event and the user id set just before it, and also supplies the install
        /// id used by TrackAppDataUpdated.
        /// </summary>
        private readonly IAnalyticsSink _analyticsSink;
        /// <summary>
        /// Source of UserInfo, read on every event for the email passed to the sink and, when
        /// requested, the user account id.
        /// </summary>
        private readonly IApplicationController _applicationController;
        /// <summary>
        /// Writes the debug trace of each event name and any exception caught in TrackEvent.
        /// </summary>
        private readonly ILogger _logger;
        /// <summary>
        /// Upper bound on lock entries in one scan or lock-processing event; longer lists are split
        /// across several events with the same name.
        /// </summary>
        private const int LocksPerPayload = 14;
        /// <summary>
        /// Payload key under which TrackReturnsEvent stores the returns flow id.
        /// </summary>
        private const string ReturnsFlowId = "ReturnsFlowId";
        private const string ReopenFlowId = "ReopenFlowId";
        /// <summary>
        /// Prefix for the log lines written by TrackEvent.
        /// </summary>
        private static string ClassName => "[AnalyticsAdapter]";
        public AnalyticsAdapter(IAnalyticsSink analyticsSink, IApplicationController applicationController,
            ILogger logger)
        {
            _analyticsSink = analyticsSink;
            _applicationController = applicationController;
            _logger = logger;
        }

        /// <summary>
        /// Sends site, door and lock ids with the elapsed open time; timeTaken is sent as given
        /// under TimeTakenMilliseconds, with no unit conversion.
        /// </summary>
        public void TrackAppLockerOpened(int seldavanSiteId, int seldavanDoorNumber, int lockId,
            int timeTaken)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { "SeldavanSiteId", seldavanSiteId.ToString() },
                { "SeldavanDoorId", seldavanDoorNumber.ToString() },
                { "LockId", lockId.ToString() },
                { "TimeTakenMilliseconds", timeTaken.ToString() }
            };
            TrackEvent(nameof(TrackAppLockerOpened), payloadObj);
        }

        /// <summary>
        /// Closed events carry only the site and door ids.
        /// </summary>
        public void TrackAppLockerClosed(int seldavanSiteId, int seldavanDoorNumber)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { "SeldavanSiteId", seldavanSiteId.ToString() },
                { "SeldavanDoorId", seldavanDoorNumber.ToString() }
            };
            TrackEvent(nameof(TrackAppLockerClosed), payloadObj);
        }

        /// <summary>
        /// The reason text is stored as given, so a null reason becomes a null payload value rather
        /// than a missing key.
        /// </summary>
        public void TrackAppLockerAssumedClosed(int seldavanSiteId, int seldavanDoorNumber, string reason)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { "SeldavanSiteId", seldavanSiteId.ToString() },
                { "SeldavanDoorId", seldavanDoorNumber.ToString() },
                { "Reason", reason }
            };
            TrackEvent(nameof(TrackAppLockerAssumedClosed), payloadObj);
        }

        /// <summary>
        /// A missing door number is sent as the text NULL and a missing field person as Anonymous,
        /// so all four keys are present on every event of this name.
        /// </summary>
        public void TrackDynamicAppLockerOpened(int lockId, int? doorNumber, int? fieldPersonId, int timeTaken)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { "LockId", lockId.ToString() },
                { "DoorNumber", !doorNumber.HasValue ? "NULL" : doorNumber.ToString() },
                { "FieldPersonId", !fieldPersonId.HasValue ? "Anonymous" : fieldPersonId.ToString() },
                { "TimeTakenMilliseconds", timeTaken.ToString() }
            };
            TrackEvent(nameof(TrackDynamicAppLockerOpened), payloadObj);
        }

        /// <summary>
        /// Same payload shape as the opened event, but without a door number.
        /// </summary>
        public void TrackDynamicAppLockerReOpened(int lockId, int? fieldPersonId, int timeTaken)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { "LockId", lockId.ToString() },
                { "FieldPersonId", !fieldPersonId.HasValue ? "Anonymous" : fieldPersonId.ToString() },
                { "TimeTakenMilliseconds", timeTaken.ToString() }
            };
            TrackEvent(nameof(TrackDynamicAppLockerReOpened), payloadObj);
        }

        /// <summary>
        /// Builds the four-field payload shared by the dynamic locker failure events below: lock
        /// id, the enum state by its name, firmware version and field person.
        /// </summary>
        public void TrackDynamicAppLockerOpenResultSignInFailed(int lockId, DynamicLockerState dynamicState,
            Semver firmwareVersion, int? fieldPersonId)
        {
            // Unknown stands in for a null firmware version, so the FirmwareVersion key is always
            // present.
            var firmwareVersionAsString = "Unknown";
            if (firmwareVersion != null)
                firmwareVersionAsString = firmwareVersion.ToString();
            var payloadObj = new Dictionary<string, string>
            {
                { "LockId", lockId.ToString() },
                { "DynamicState", dynamicState.ToString() },
                { "FirmwareVersion", firmwareVersionAsString },
                { "FieldPersonId", !fieldPersonId.HasValue ? "Anonymous" : fieldPersonId.ToString() }
            };
            TrackEvent(nameof(TrackDynamicAppLockerOpenResultSignInFailed), payloadObj);
        }

        /// <summary>
        /// Same payload as the sign-in failure event; only the event name differs.
        /// </summary>
        public void TrackDynamicAppLockerOpenResultUnableToConnect(int lockId, DynamicLockerState dynamicState,
            Semver firmwareVersion, int? fieldPersonId)
        {
            var firmwareVersionAsString = "Unknown";
            if (firmwareVersion != null)
                firmwareVersionAsString = firmwareVersion.ToString();
            var payloadObj = new Dictionary<string, string>
            {
                { "LockId", lockId.ToString() },
                { "DynamicState", dynamicState.ToString() },
                { "FirmwareVersion", firmwareVersionAsString },
                { "FieldPersonId", !fieldPersonId.HasValue ? "Anonymous" : fieldPersonId.ToString() }
            };
            TrackEvent(nameof(TrackDynamicAppLockerOpenResultUnableToConnect), payloadObj);
        }

        /// <summary>
        /// Same payload as the sign-in failure event; only the event name differs.
        /// </summary>
        public void TrackDynamicAppLockerOpenError(int lockId, DynamicLockerState dynamicState, Semver firmwareVersion,
            int? fieldPersonId)
        {
            var firmwareVersionAsString = "Unknown";
            if (firmwareVersion != null)
                firmwareVersionAsString = firmwareVersion.ToString();
            var payloadObj = new Dictionary<string, string>
            {
                { "LockId", lockId.ToString() },
                { "DynamicState", dynamicState.ToString() },
                { "FirmwareVersion", firmwareVersionAsString },
                { "FieldPersonId", !fieldPersonId.HasValue ? "Anonymous" : fieldPersonId.ToString() }
            };
            TrackEvent(nameof(TrackDynamicAppLockerOpenError), payloadObj);
        }

        /// <summary>
        /// Same payload as the sign-in failure event; only the event name differs.
        /// </summary>
        public void TrackDynamicAppLockerNoLongerAvailable(int lockId, DynamicLockerState dynamicState,
            Semver firmwareVersion, int? fieldPersonId)
        {
            var firmwareVersionAsString = "Unknown";
            if (firmwareVersion != null)
                firmwareVersionAsString = firmwareVersion.ToString();
            var payloadObj = new Dictionary<string, string>
            {
                { "LockId", lockId.ToString() },
                { "DynamicState", dynamicState.ToString() },
                { "FirmwareVersion", firmwareVersionAsString },
                { "FieldPersonId", !fieldPersonId.HasValue ? "Anonymous" : fieldPersonId.ToString() }
            };
            TrackEvent(nameof(TrackDynamicAppLockerNoLongerAvailable), payloadObj);
        }

        /// <summary>
        /// Closed and re-closed events carry only the lock id and field person, with Anonymous for
        /// a missing person.
        /// </summary>
        public void TrackDynamicAppLockerClosed(int lockId, int? fieldPersonId)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { "LockId", lockId.ToString() },
                { "FieldPersonId", !fieldPersonId.HasValue ? "Anonymous" : fieldPersonId.ToString() }
            };
            TrackEvent(nameof(TrackDynamicAppLockerClosed), payloadObj);
        }

        /// <summary>
        /// Like the assumed-closed event for fixed lockers, the reason is stored unchanged and
        /// keyed by lock id rather than site and door.
        /// </summary>
        public void TrackDynamicAppLockerAssumedClosed(int lockId, string reason, int? fieldPersonId)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { "LockId", lockId.ToString() },
                { "Reason", reason },
                { "FieldPersonId", !fieldPersonId.HasValue ? "Anonymous" : fieldPersonId.ToString() }
            };
            TrackEvent(nameof(TrackDynamicAppLockerAssumedClosed), payloadObj);
        }

        public void TrackDynamicAppLockerReClosed(int lockId, int? fieldPersonId)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { "LockId", lockId.ToString() },
                { "FieldPersonId", !fieldPersonId.HasValue ? "Anonymous" : fieldPersonId.ToString() }
            };
            TrackEvent(nameof(TrackDynamicAppLockerReClosed), payloadObj);
        }

        /// <summary>
        /// Same payload shape as the assumed-closed event; only the event name differs.
        /// </summary>
        public void TrackDynamicAppLockerAssumedReClosed(int lockId, string reason, int? fieldPersonId)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { "LockId", lockId.ToString() },
                { "Reason", reason },
                { "FieldPersonId", !fieldPersonId.HasValue ? "Anonymous" : fieldPersonId.ToString() }
            };
            TrackEvent(nameof(TrackDynamicAppLockerAssumedReClosed), payloadObj);
        }

        /// <summary>
        /// Sends no fields of its own; the event carries only what TrackEvent adds.
        /// </summary>
        public void TrackNoSignalEncounteredDuringRefresh()
        {
            TrackEvent(nameof(TrackNoSignalEncounteredDuringRefresh));
        }

        /// <summary>
        /// The three sign-in events differ only in name and all go through TrackSignInEvent.
        /// </summary>
        public void TrackSignInAttempt(string username)
        {
            TrackSignInEvent(nameof(TrackSignInAttempt), username);
        }

        public void TrackSignInFailed(string username)
        {
            TrackSignInEvent(nameof(TrackSignInFailed), username);
        }

        public void TrackSignInSuccess(string username)
        {
            TrackSignInEvent(nameof(TrackSignInSuccess), username);
        }

        /// <summary>
        /// Shared by the sign-in events; it passes false so TrackEvent skips the UserAccountId
        /// lookup, which leaves the username as the only identifying field in the payload.
        /// </summary>
        private void TrackSignInEvent(string eventName, string userName)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { "UserName", userName }
            };
            TrackEvent(eventName, payloadObj, false);
        }

        /// <summary>
        /// The payload key is the enum's type name, SignOutType, and the value is the member's
        /// name.
        /// </summary>
        public void TrackSignOut(SignOutType signOutType)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { nameof(SignOutType), signOutType.ToString() }
            };
            TrackEvent(nameof(TrackSignOut), payloadObj);
        }

        /// <summary>
        /// The UserId field carries the signed-in email, not the account id, and UUID carries the
        /// install id from the sink.
        /// </summary>
        public void TrackAppDataUpdated()
        {
            var payload = new Dictionary<string, string>()
            {
                { "UserId", _applicationController.UserInfo.Email },
                { "UUID", _analyticsSink.GetInstallId() }
            };
            TrackEvent(nameof(TrackAppDataUpdated), payload);
        }

        public void TrackReturnLabelOrderThresholdViolation()
        {
            // Passes an empty dictionary rather than null; TrackEvent treats both the same by
            // filling in its own fields.
            TrackEvent(nameof(TrackReturnLabelOrderThresholdViolation), new Dictionary<string, string>());
        }

        public void TrackReturnLabelOrderPlaced()
        {
            TrackEvent(nameof(TrackReturnLabelOrderPlaced));
        }

        public void TrackReturnLabelOrderCancelled()
        {
            TrackEvent(nameof(TrackReturnLabelOrderCancelled));
        }

        public void TrackReturnLabelOrderFailed()
        {
            TrackEvent(nameof(TrackReturnLabelOrderFailed));
        }
        public void TrackVerifyReturnSubmitted()
        {
            TrackEvent(nameof(TrackVerifyReturnSubmitted));
        }

        public void TrackVerifyReturnCancelled()
        {
            TrackEvent(nameof(TrackVerifyReturnCancelled));
        }

        /// <summary>
        /// Records how many items the return holds and the site they go to; a return without a
        /// site leaves the site out.
        /// </summary>
        public void TrackReturnsInitialised(ReturnItemsConditioningInstance returnsInstance)
        {
            // A null instance and a null Items list both count as zero items, so ItemCount is
            // always present.
            var payload = new Dictionary<string, string>
            {
                { "ItemCount", (returnsInstance?.Items?.Count ?? 0).ToString() }
            };

            if (returnsInstance?.ReturnSite != null)
            {
                // The site id is converted to text with ToString, matching the other SiteId fields
                // in this class.
                payload["SiteId"] = returnsInstance.ReturnSite.Id.ToString();
            }

            TrackEvent(nameof(TrackReturnsInitialised), payload);
        }

        public void TrackVerifyReturnFailed()
        {
            TrackEvent(nameof(TrackVerifyReturnFailed));
        }

        public void TrackVerifyCollectSubmitted()
        {
            TrackEvent(nameof(TrackVerifyCollectSubmitted));
        }

        public void TrackVerifyCollectCancelled()
        {
            TrackEvent(nameof(TrackVerifyCollectCancelled));
        }

        public void TrackVerifyCollectFailed()
        {
            TrackEvent(nameof(TrackVerifyCollectFailed));
        }

        /// <summary>
        /// All three site search events share the single-field payload built by TrackSiteAction.
        /// </summary>
        public void TrackSiteSearchPerformed(string searchText)
        {
            TrackSiteAction(nameof(TrackSiteSearchPerformed), searchText);
        }

        public void TrackSiteSearchFailed(string searchText)
        {
            TrackSiteAction(nameof(TrackSiteSearchFailed), searchText);
        }

        public void TrackSiteSearchSuccessful(string searchText)
        {
            TrackSiteAction(nameof(TrackSiteSearchSuccessful), searchText);
        }

        /// <summary>
        /// The search text is sent exactly as typed, including a null or empty string.
        /// </summary>
        private void TrackSiteAction(string eventName, string searchText)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { "SearchText", searchText }
            };
            TrackEvent(eventName, payloadObj);
        }

        /// <summary>
        /// Default and alternative site detail events share the single SiteId field and differ only
        /// in event name.
        /// </summary>
        public void TrackDefaultSiteDetailsPageAccessed(int siteId)
        {
            TrackEvent(nameof(TrackDefaultSiteDetailsPageAccessed),
                new Dictionary<string, string> { { "SiteId", siteId.ToString() } });
        }

        public void TrackAlternativeSiteDetailsPageAccessed(int siteId)
        {
            TrackEvent(nameof(TrackAlternativeSiteDetailsPageAccessed),
                new Dictionary<string, string> { { "SiteId", siteId.ToString() } });
        }

        /// <summary>
        /// Records the audio file name that the sound provider reported an error for.
        /// </summary>
        public void TrackCommonNotificationSoundProviderError(string audioFile)
        {
            TrackEvent(nameof(TrackCommonNotificationSoundProviderError),
                new Dictionary<string, string> { { "AudioFile", audioFile } });
        }

        /// <summary>
        /// Sends the site id as text alongside the site name, both passed in by the caller.
        /// </summary>
        public void TrackSiteLocationMapLaunched(int id, string name)
        {
            TrackEvent(nameof(TrackSiteLocationMapLaunched), new Dictionary<string, string>
            {
                { "SiteId", id.ToString() },
                { "SiteName", name }
            });
        }

        /// <summary>
        /// The URL, reason and type name are passed through unchanged as three fields.
        /// </summary>
        public void TrackErrorRetrievingDataFromApi(string url, string reason, string typeName)
        {
            TrackEvent(nameof(TrackErrorRetrievingDataFromApi),
                new Dictionary<string, string> { { "Url", url }, { "Reason", reason }, { "Type", typeName } });
        }

        /// <summary>
        /// Like the retrieval-error event but without a reason, since the failure is a lack of
        /// connectivity.
        /// </summary>
        public void TrackNoConnectivityRetrievingDataFromApi(string url, string typeName)
        {
            TrackEvent(nameof(TrackNoConnectivityRetrievingDataFromApi),
                new Dictionary<string, string> { { "Url", url }, { "Type", typeName } });
        }

        /// <summary>
        /// This and the following stale-data and no-data events each carry only the type name
        /// string the caller supplies.
        /// </summary>
        public void TrackStaleDataUsedDueToDisconnected(string typeName)
        {
            TrackEvent(nameof(TrackStaleDataUsedDueToDisconnected), new Dictionary<string, string> { { "Type", typeName } });
        }

        public void TrackNoDataAvailableDueToDisconnected(string typeName)
        {
            TrackEvent(nameof(TrackNoDataAvailableDueToDisconnected), new Dictionary<string, string> { { "Type", typeName } });
        }

        public void TrackStaleDataUsedDueToNotSuccessStatusCode(string typeName)
        {
            TrackEvent(nameof(TrackStaleDataUsedDueToNotSuccessStatusCode),
                new Dictionary<string, string> { { "Type", typeName } });
        }

        public void TrackNoDataAvailableDueToNotSuccessStatusCode(string typeName)
        {
            TrackEvent(nameof(TrackNoDataAvailableDueToNotSuccessStatusCode),
                new Dictionary<string, string> { { "Type", typeName } });
        }

        public void TrackStaleDataUsedDueToRetrievalIssues(string typeName)
        {
            TrackEvent(nameof(TrackStaleDataUsedDueToRetrievalIssues), new Dictionary<string, string> { { "Type", typeName } });
        }

        /// <summary>
        /// Uses the type's FullName, namespace included, unlike the other data events, which take a
        /// plain type name string.
        /// </summary>
        public void TrackApiRetrievalError(Type type)
        {
            TrackEvent("TrackApiRetrievalError", new Dictionary<string, string> { { "Type", type.FullName } });
        }

        /// <summary>
        /// Picks an event by the simple name of T; types that match neither case send nothing.
        /// </summary>
        public void TrackDataFromCache<T>(T data) where T : class
        {
            // A generic type's Name carries a backtick and arity, e.g. List<T> is named List`1;
            // splitting on the backtick yields List so it can match the case below.
            var typeName = typeof(T).IsGenericType ? typeof(T).Name.Split('`')[0] : typeof(T).Name;
            switch (typeName)
            {
                // The case matches on the simple name only; the double cast through object is
                // needed because T cannot be converted straight to AppLockerUserKeys, and it is
                // checked at run time.
                case nameof(AppLockerUserKeys):
                    TrackEvent("TrackAppLockerUserKeysFromCache", GetAppLockerUserKeysPayload((AppLockerUserKeys)(object)data));
                    break;
                // nameof(List<object>) evaluates to List, so any List<T> matches here whatever its
                // element type, and the event is sent with no payload of its own.
                case nameof(List<object>):
                    TrackEvent("TrackLockerInfosFromCache");
                    break;
            }
        }

        public void TrackDataFromApi<T>(T data) where T : class
        {
            // Compares the unsplit Name, so only a non-generic type named AppLockerUserKeys
            // produces an event; other types are ignored.
            if (typeof(T).Name == nameof(AppLockerUserKeys))
                TrackEvent("TrackAppLockerUserKeysFromApi", GetAppLockerUserKeysPayload((AppLockerUserKeys)(object)data));
        }

        /// <summary>
        /// Builds one entry per key, holding its site, door configuration and lock id and only the
        /// first four characters of the key value, under a UserId field for the owning user.
        /// </summary>
        private Dictionary<string, string> GetAppLockerUserKeysPayload(AppLockerUserKeys data)
        {
            var payload = new Dictionary<string,string> { { "UserId", data.AppLockerUserId.ToString() } };
            // A null key list yields a payload with only UserId.
            if (data.AppLockerKeys != null)
            {
                foreach (var appLockerKey in data.AppLockerKeys)
                {
                    string keyPrefix;
                    try
                    {
                        // Substring throws when KeyValue is null or shorter than four characters;
                        // either case records ERR instead of failing the whole payload.
                        keyPrefix = appLockerKey.KeyValue.Substring(0, 4);
                    }
                    catch
                    {
                        keyPrefix = "ERR";
                    }

                    // Keys are named by lock id, e.g. LockId 12 gives LockId-12, while a lock id
                    // of zero or less falls back to KeyType- followed by the key type.
                    var payloadKey = $"LockId-{appLockerKey.LockId}";
                    if (appLockerKey.LockId <= 0)
                        payloadKey = $"KeyType-{appLockerKey.KeyType}";

                    // A repeated name, such as two keys for one lock or two zero-id keys of one
                    // type, gets a fresh GUID suffix so Add does not throw on the repeat.
                    if (payload.ContainsKey(payloadKey))
                        payloadKey = $"{payloadKey}-{Guid.NewGuid()}";

                    payload.Add(payloadKey,
                        $"SiteId: [{appLockerKey.SiteId}], DoorConfigurationId: [{appLockerKey.DoorConfigurationId}], LockId: [{appLockerKey.LockId}], KeyPrefix: [{keyPrefix}]");
                }
            }

            return payload;
        }

        /// <summary>
        /// Online help events carry only the fields TrackEvent adds.
        /// </summary>
        public void TrackOnlineHelp()
        {
            TrackEvent("TrackOnlineHelp");
        }

        public void TrackOnlineHelpFailure()
        {
            TrackEvent("TrackOnlineHelpFailure");
        }

        /// <summary>
        /// Three-field variant of the Bluetooth state event, without location service details.
        /// </summary>
        public void TrackBluetoothPermissionsAndAdapterState(string operatingSystem,
            string bluetoothPermissionStatus,
            string bleAdapterState)
        {
            var payload = new Dictionary<string, string>()
            {
                { "OperatingSystem", operatingSystem },
                { "BluetoothPermissionStatus", bluetoothPermissionStatus },
                { "BleAdapterState", bleAdapterState },
            };
            TrackEvent("TrackBluetoothPermissionsAndAdapterState", payload);
        }

        /// <summary>
        /// Sends the same event name as the three-argument overload, with the location service
        /// permission and state added, so events of this name can carry either field set.
        /// </summary>
        public void TrackBluetoothPermissionsAndAdapterState(string operatingSystem,
            string locationServicePermissionStatus,
            string bluetoothPermissionStatus,
            string bleAdapterState,
            string locationServiceState)
        {
            var payload = new Dictionary<string, string>()
            {
                { "OperatingSystem", operatingSystem },
                { "LocationServicePermissionStatus", locationServicePermissionStatus },
                { "BluetoothPermissionStatus", bluetoothPermissionStatus },
                { "BleAdapterState", bleAdapterState },
                { "LocationServiceState", locationServiceState }
            };
            TrackEvent("TrackBluetoothPermissionsAndAdapterState", payload);
        }

        /// <summary>
        /// Reports each scanned lock's firmware, dynamic state, lock state and whether it was
        /// targeted, split into pages of LocksPerPayload entries.
        /// </summary>
        public void TrackBluetoothScanComplete(List<AppLockLogData> appLockLogData,
            ScanTerminationReason scanTerminationReason)
        {
            // A null list sends nothing, whereas an empty list still sends one page with no lock
            // entries.
            if (appLockLogData == null)
                return;

            var totalLocks = appLockLogData.Count();

            // Ceiling division, e.g. 30 locks give (29 / 14) + 1 = 3 pages; zero locks give (-1 /
            // 14) + 1 = 1 because integer division truncates toward zero.
            var totalPages = ((totalLocks - 1) / LocksPerPayload) + 1;

            // One GUID per call ties all pages of the same scan together under ScanRef.
            var scanGuid = Guid.NewGuid();

            // Pages are numbered from 1 so the ScanPage text reads, e.g., 1 of 3.
            for (var i = 1; i <= totalPages; i++)
            {
                var track = new Dictionary<string, string>()
                {
                    { "ScanRef", scanGuid.ToString() },
                    { "TotalLocks", totalLocks.ToString() },
                    { "ScanPage", $"{i} of {totalPages}" },
                    { "ScanTerminationReason", scanTerminationReason.ToString() },
                };

                var appLockLogDataToSend = new List<AppLockLogData>();

                // For 30 locks, page 3 skips 28 and takes Min(14, 30 - 28) = 2, so the range never
                // runs past the end of the list.
                var skipAmount = (i - 1) * LocksPerPayload;

                var takeAmount = Math.Min(LocksPerPayload, totalLocks - (LocksPerPayload * (i - 1)));

                appLockLogDataToSend.AddRange(appLockLogData.GetRange(skipAmount, takeAmount));

                foreach (var appLockLogItem in appLockLogDataToSend)
                {
                    // Lock ids must be distinct within a page, because Add throws on a repeated
                    // key and this method has no catch.
                    track.Add($"LockId-{appLockLogItem.LockId}",
                        $"FirmwareVersion: [{appLockLogItem.FirmwareVersion}], DynamicState: [{appLockLogItem.DynamicState}], AppLockState: [{appLockLogItem.LockState}], Targetted: [{appLockLogItem.Targetted}]");
                }

                // Each page is sent as its own event with the same name.
                TrackEvent("TrackBluetoothScanComplete", track);
            }
        }

        /// <summary>
        /// Wraps the single id in an array so this overload always takes the payload branch.
        /// </summary>
        public void TrackBluetoothScanRequested(int lockId)
        {
            TrackBluetoothScanRequested(new[] { lockId });
        }

        public void TrackBluetoothScanRequested(int[] lockIds = null)
        {
            // A null or empty array sends the event with no TargetedLockIds field, marking an
            // untargeted scan.
            if (lockIds is null || lockIds.Length == 0)
            {
                TrackEvent("TrackBluetoothScanRequested");
            }
            else
            {
                // Ids are joined with commas and no spaces, e.g. {3, 7} becomes 3,7.
                var targetedLockIdsString = string.Join(",", lockIds);
                var payload = new Dictionary<string, string>()
                {
                    { "TargetedLockIds", targetedLockIdsString }
                };
                TrackEvent("TrackBluetoothScanRequested", payload);
            }
        }

        /// <summary>
        /// Same paging as TrackBluetoothScanComplete, using LockProcessingRef and
        /// LockProcessingPage keys, with MasterKeyAvailable in each entry instead of Targetted.
        /// </summary>
        public void TrackLockProcessingComplete(List<AppLockLogData> appLockLogData)
        {
            if (appLockLogData == null)
                return;

            var totalLocks = appLockLogData.Count();

            // Same ceiling division as the scan event: 15 locks give (14 / 14) + 1 = 2 pages of 14
            // and 1.
            var totalPages = ((totalLocks - 1) / LocksPerPayload) + 1;

            // Shared by all pages of one call so they can be grouped by LockProcessingRef.
            var lockProcessingGuid = Guid.NewGuid();

            for (var i = 1; i <= totalPages; i++)
            {
                var track = new Dictionary<string, string>()
                {
                    { "LockProcessingRef", lockProcessingGuid.ToString() },
                    { "TotalLocks", totalLocks.ToString() },
                    { "LockProcessingPage", $"{i} of {totalPages}" }
                };

                var appLockLogDataToSend = new List<AppLockLogData>();

                var skipAmount = (i - 1) * LocksPerPayload;

                var takeAmount = Math.Min(LocksPerPayload, totalLocks - (LocksPerPayload * (i - 1)));

                appLockLogDataToSend.AddRange(appLockLogData.GetRange(skipAmount, takeAmount));

                foreach (var appLockLogItem in appLockLogDataToSend)
                {
                    // As with scans, a lock id repeated within one page makes Add throw.
                    track.Add($"LockId-{appLockLogItem.LockId}",
                        $"MasterKeyAvailable: [{appLockLogItem.MasterKeyAvailable}], FirmwareVersion: [{appLockLogItem.FirmwareVersion}], DynamicState: [{appLockLogItem.DynamicState}], AppLockState: [{appLockLogItem.LockState}]");
                }

                TrackEvent("TrackLockProcessingComplete", track);
            }
        }

        /// <summary>
        /// Shared path for returns-flow events; it starts a fresh payload, adds the flow id when
        /// one is given, then merges the caller's fields.
        /// </summary>
        private void TrackReturnsEvent(string callingMethodName,
                                       Guid? returnsFlowId,
                                       Dictionary<string, string> additionalPayload = null)
        {
            var payload = new Dictionary<string, string>();
            // A null flow id leaves ReturnsFlowId out; otherwise the GUID's default text form is
            // stored.
            if (returnsFlowId != null)
            {
                payload[ReturnsFlowId] = returnsFlowId.ToString();
            }

            if (additionalPayload != null)
            {
                // Entries are copied with the indexer, so an additionalPayload key named
                // ReturnsFlowId would replace the flow id set above.
                additionalPayload.ToList().ForEach(x => { payload[x.Key] = x.Value; });
            }
            TrackEvent(callingMethodName, payload);
        }

        /// <summary>
        /// Methods taking a non-nullable Guid always include the flow id; the Guid? overloads below
        /// may leave it out.
        /// </summary>
        public void TrackReturnsStart(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsStart), returnsFlowId);
        }

        public void TrackReturnsTryAgain(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsTryAgain), returnsFlowId);
        }

        public void TrackReturnsCancel(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsCancel), returnsFlowId);
        }

        public void TrackReturnsBluetoothIsNotAvailable(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsBluetoothIsNotAvailable), returnsFlowId);
        }

        public void TrackReturnsError(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsError), returnsFlowId);
        }

        /// <summary>
        /// Called without an argument, this sends the event with no ReturnsFlowId field.
        /// </summary>
        public void TrackReturnsNoLockersDetected(Guid? returnsFlowId = null)
        {
            TrackReturnsEvent(nameof(TrackReturnsNoLockersDetected), returnsFlowId);
        }

        public void TrackReturnsNoAvailableLockersAndNoConnectivity(Guid? returnsFlowId = null)
        {
            TrackReturnsEvent(nameof(TrackReturnsNoAvailableLockersAndNoConnectivity), returnsFlowId);
        }

        public void TrackReturnsNoAvailableLockersAndNoSiteData(Guid? returnsFlowId = null)
        {
            TrackReturnsEvent(nameof(TrackReturnsNoAvailableLockersAndNoSiteData), returnsFlowId);
        }

        public void TrackReturnsNoAvailableLockersWithSiteData(Guid? returnsFlowId = null)
        {
            TrackReturnsEvent(nameof(TrackReturnsNoAvailableLockersWithSiteData), returnsFlowId);
        }

        public void TrackReturnsHelperPageSearchAgain(Guid? returnsFlowId = null)
        {
            TrackReturnsEvent(nameof(TrackReturnsHelperPageSearchAgain), returnsFlowId);
        }

        public void TrackReturnsAvailableLockersAndNoConnectivity(Guid? returnsFlowId = null)
        {
            TrackReturnsEvent(nameof(TrackReturnsAvailableLockersAndNoConnectivity), returnsFlowId);
        }

        public void TrackReturnsAvailableLockersAndNoSiteData(Guid? returnsFlowId = null)
        {
            TrackReturnsEvent(nameof(TrackReturnsAvailableLockersAndNoSiteData), returnsFlowId);
        }

        public void TrackReturnsAvailableLockersWithSiteData(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsAvailableLockersWithSiteData), returnsFlowId);
        }

        /// <summary>
        /// Goes straight to TrackEvent, so this event never carries a ReturnsFlowId.
        /// </summary>
        public void TrackReturnsLockerOpened()
        {
            TrackEvent(nameof(TrackReturnsLockerOpened));
        }

        public void TrackReturnsMakeAnotherReturn()
        {
            // Like the locker-opened event, it is sent without a flow id.
            TrackEvent(nameof(TrackReturnsMakeAnotherReturn));
        }

        public void TrackReturnsOtherAvailableLockersNotInScan(Guid? returnsFlowId = null)
        {
            TrackReturnsEvent(nameof(TrackReturnsOtherAvailableLockersNotInScan), returnsFlowId);
        }

        public void TrackReturnsAvailableAndPotentialLockersFound(Guid? returnsFlowId = null)
        {
            TrackReturnsEvent(nameof(TrackReturnsAvailableAndPotentialLockersFound), returnsFlowId);
        }

        public void TrackReturnsNoOtherAvailableLockers(Guid? returnsFlowId = null)
        {
            TrackReturnsEvent(nameof(TrackReturnsNoOtherAvailableLockers),returnsFlowId);
        }

        public void TrackReturnsLockerBankHelpIcon()
        {
            // Sent without a flow id, like the other events here that bypass TrackReturnsEvent.
            TrackEvent(nameof(TrackReturnsLockerBankHelpIcon));
        }

        public void TrackReturnsFindOtherLocations(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsFindOtherLocations), returnsFlowId);
        }

        public void TrackReturnsDoorStillOpen(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsDoorStillOpen), returnsFlowId);
        }

        public void TrackReturnsComplete(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsComplete), returnsFlowId);
        }

        /// <summary>
        /// The site id arrives as a string and is stored unchanged; the door number, lock id and
        /// key type name are converted to text.
        /// </summary>
        public void TrackReturnsPotentialLockerOpened(Guid returnsFlowId,
            string siteId,
            int doorNumber,
            int lockId,
            AppLockerKeyTypes keyType)
        {
            var additionalPayload = new Dictionary<string, string>()
            {
                { "SiteId", siteId },
                { "DoorNumber", doorNumber.ToString() },
                { "LockId", lockId.ToString() },
                { "KeyType", keyType.ToString() }
            };
            TrackReturnsEvent(nameof(TrackReturnsPotentialLockerOpened), returnsFlowId, additionalPayload);
        }

        /// <summary>
        /// Adds the door size category as a number, alongside the same site, door and lock fields.
        /// </summary>
        public void TrackReturnsPotentialLockerNotSuitable(Guid returnsFlowId, string siteId, int doorNumber, int lockId,
            int doorSizeCategory)
        {
            var additionalPayload = new Dictionary<string, string>()
            {
                { "SiteId", siteId },
                { "DoorNumber", doorNumber.ToString() },
                { "LockId", lockId.ToString() },
                { "DoorSizeCategory", doorSizeCategory.ToString() }
            };
            TrackReturnsEvent(nameof(TrackReturnsPotentialLockerNotSuitable), returnsFlowId, additionalPayload);
        }

        /// <summary>
        /// Extends the not-suitable payload with the activity code's enum name.
        /// </summary>
        public void TrackReturnsOpenedLockerIsNotSuitable(Guid returnsFlowId,
            string siteId,
            int doorNumber,
            int lockId,
            int doorSizeCategory,
            ReturnsLockerActivityCode returnsLockerActivityCode)
        {
            var additionalPayload = new Dictionary<string, string>()
            {
                { "SiteId", siteId },
                { "DoorNumber", doorNumber.ToString() },
                { "LockId", lockId.ToString() },
                { "DoorSizeCategory", doorSizeCategory.ToString() },
                { "ReturnsLockerActivityCode", returnsLockerActivityCode.ToString() }
            };
            TrackReturnsEvent(nameof(TrackReturnsOpenedLockerIsNotSuitable), returnsFlowId, additionalPayload);
        }

        public void TrackReturnsNoPotentialLockers(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsNoPotentialLockers), returnsFlowId);
        }

        /// <summary>
        /// Records the door-open result by its enum name alongside the locker's site, door, lock
        /// and size fields.
        /// </summary>
        public void TrackReturnsPotentialLockerNotOpened(Guid returnsFlowId,
            string siteId,
            int doorNumber,
            int lockId,
            int doorSizeCategory,
            DoorOpenResult sourceDoorOpenResult)
        {
            var additionalPayload = new Dictionary<string, string>()
            {
                { "SiteId", siteId },
                { "DoorNumber", doorNumber.ToString() },
                { "LockId", lockId.ToString() },
                { "DoorSizeCategory", doorSizeCategory.ToString() },
                { "DoorOpenResult", sourceDoorOpenResult.ToString() }
            };
            TrackReturnsEvent(nameof(TrackReturnsPotentialLockerNotOpened), returnsFlowId, additionalPayload);
        }

        public void TrackReturnsVerifyFlowStarted(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsVerifyFlowStarted), returnsFlowId);
        }

        public void TrackReturnsVerifyFlowCompleted(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsVerifyFlowCompleted), returnsFlowId);
        }

        public void TrackReturnsReturnMoreItems(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsReturnMoreItems), returnsFlowId);
        }

        public void TrackReturnsStopSearchingForLocker(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsStopSearchingForLocker), returnsFlowId);
        }

        public void TrackReturnsStopOpeningLocker(Guid returnsFlowId)
        {
            TrackReturnsEvent(nameof(TrackReturnsStopOpeningLocker), returnsFlowId);
        }

        /// <summary>
        /// Sends an arbitrary message as an analytics event under the Message key.
        /// </summary>
        public void TrackDebugLog(string message)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { "Message", message }
            };
            TrackEvent(nameof(TrackDebugLog), payloadObj);
        }

        public void TrackPageAccessed(string pageName)
        {
            // Passes null for the payload, which TrackEvent replaces; e.g. LoginPage becomes
            // LoginTrackPageAccessed here, and TrackEvent then strips Track to give
            // LoginPageAccessed.
            TrackEvent($"{pageName.Replace("Page", string.Empty)}TrackPageAccessed", null);
        }

        /// <summary>
        /// Like the sign-in events, it skips UserAccountId; the bool is sent as True or False.
        /// </summary>
        public void TrackCantSignIn(bool successful)
        {
            var payloadObj = new Dictionary<string, string>
            {
                { "Successful", successful.ToString() }
            };
            TrackEvent(nameof(TrackCantSignIn), payloadObj, false);
        }

        /// <summary>
        /// The three job-start events send an empty payload that TrackEvent fills with its standard
        /// fields.
        /// </summary>
        public void TrackStartJobBasedFromCollectionsCompletePage()
        {
            TrackEvent(nameof(TrackStartJobBasedFromCollectionsCompletePage), new Dictionary<string, string>());
        }
        
        public void TrackStartJobBasedFromNoDeliveriesFoundPage()
        {
            TrackEvent(nameof(TrackStartJobBasedFromNoDeliveriesFoundPage), new Dictionary<string, string>());
        }
        
        public void TrackStartJobBasedFromAllDeliveriesPage()
        {
            TrackEvent(nameof(TrackStartJobBasedFromAllDeliveriesPage), new Dictionary<string, string>());
        }

        /// <summary>
        /// Single exit to the sink for every event in this class; callingMethodName is both logged
        /// and turned into the event name.
        /// </summary>
        public void TrackEvent(string callingMethodName, Dictionary<string, string> vals = null,
            bool trackUserAccountId = true)
        {
            const string methodName = ".[" + nameof(TrackEvent) + "]";
            try
            {
                _logger.LogDebug(ClassName + methodName + " " + nameof(TrackEvent) + " " + nameof(callingMethodName) + " = " + callingMethodName);
                // Replace removes every occurrence of Track, not just a leading one, e.g.
                // TrackReturnsStart becomes ReturnsStart.
                var eventName = callingMethodName.Replace("Track", string.Empty);

                // A null payload is replaced so the fields below can always be added.
                if (vals == null)
                    vals = new Dictionary<string, string>();

                // The caller's dictionary is changed in place, and any existing EventUtcDateTime
                // key is overwritten with the current UTC time in round-trip format, ending in Z.
                vals["EventUtcDateTime"] = DateTime.UtcNow.ToString("O");

                if (trackUserAccountId)
                {
                    // Falls back to the text unable to resolve when UserInfo or its account id is
                    // null, so the UserAccountId key is present whenever trackUserAccountId is
                    // true.
                    var userAccountId = _applicationController.UserInfo?.UserAccountId;
                    var userAccountIdFallback = "unable to resolve";
                    vals["UserAccountId"] = userAccountId ?? userAccountIdFallback;
                }

                var email = _applicationController.UserInfo?.Email ?? null;
                // The sink's user id is set before every event from the current UserInfo, so it
                // follows sign-in changes, and is null when no user is signed in.
                _analyticsSink.SetUserId(email);
                _analyticsSink.TrackEvent(eventName, vals);
            }
            catch (Exception ex)
            {
                // Any exception above, including one from the sink, is logged and replaced by a
                // payload-free AnalyticsAdapterEventFailure event; an exception from that second
                // sink call is not caught here.
                _logger.LogError($"{ClassName}{methodName} Error in AnalyticsAdapter.TrackEvent: [{ex}]");
                _analyticsSink.TrackEvent("AnalyticsAdapterEventFailure", new Dictionary<string, string>());
            }
        }
    }
}
