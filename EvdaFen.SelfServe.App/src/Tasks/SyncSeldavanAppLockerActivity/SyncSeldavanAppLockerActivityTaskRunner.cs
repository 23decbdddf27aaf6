/*
 * Uploads locally stored locker activity to three configured server endpoints and reports one
 * combined outcome. Run runs the lock activity sync, the legacy door activity sync and the
 * anonymous activity sync one after another. Each sync reads every row of its SQLite table, maps
 * the rows, serialises them to JSON with type names and posts them through the data transmission
 * service. It deletes the rows it read only after a successful post, so failed uploads are resent
 * on a later run. The three Success flags are ANDed into one message sent from the main thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Xamarin.Forms;

using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Core.Mapping;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.Core.AppLocker.DoorActivity;
using EvdaFen.SelfServe.Core.AppLocker.DoorActivity.Anonymous;
using FieldPersonAppLockerActivity = EvdaFen.SelfServe.App.Common.Data.FieldPersonAppLockerActivity;

namespace EvdaFen.SelfServe.App.Tasks.SyncSeldavanAppLockerActivity
{
    public class SyncSeldavanAppLockerActivityTaskRunner : ITaskRunner
    {
        private readonly ILogger _logger;
        private readonly IDataTransmissionService _dataTransmissionService;
        private readonly IAppConfiguration _appConfiguration;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IApplicationController _applicationController;
        private readonly IMainThreadService _mainThreadService;
        private readonly ISQLiteConnectionWrapper _sqliteConnection;
        private static string ClassName => "[SyncSeldavanAppLockerActivityTaskRunner]";

        public SyncSeldavanAppLockerActivityTaskRunner(ILogger logger,
                                                          IDataTransmissionService dataTransmissionService,
                                                          IAppConfiguration appConfiguration,
                                                          IMessagingCenter messagingCenter,
                                                          IApplicationController applicationController,
                                                          IMainThreadService mainThreadService,
                                                          ISQLiteConnectionWrapper sqliteConnection)
        {
            _logger = logger;
            _dataTransmissionService = dataTransmissionService;
            _appConfiguration = appConfiguration;
            _messagingCenter = messagingCenter;
            _applicationController = applicationController;
            _mainThreadService = mainThreadService;
            _sqliteConnection = sqliteConnection;
        }

        /// <summary>
        /// The token is checked once before the work starts and is given to Task.Run. If it is
        /// already cancelled, awaiting throws OperationCanceledException and no message is sent.
        /// The token is not passed to the uploads, so cancelling later does not stop a sync that is
        /// under way.
        /// </summary>
        public async Task Run(CancellationToken token)
        {
            var methodId = $"{ClassName}.[Run]";

            await Task.Run(async () =>
            {
                _logger.LogDebug("Synchronising AppLockerEvents");

                // Check cancellation before start
                token.ThrowIfCancellationRequested();

                // The three syncs are awaited unconditionally, so a failure in one does not skip
                // the others. For example, if the first post fails, the other two tables are still
                // uploaded.
                var result = await PerformAppLockEventSynchronisation();

                var appLockerDoorActivityResult = await PerformAppLockerDoorEventSynchronisation();

                var anonymousAppLockerDoorActivityResult = await PerformAnonymousAppLockerDoorEventSynchronisation();

                // Overall success needs all three parts. A part with no data counts as success, so
                // an empty database gives Success = true.
                var overallResult = new SyncSeldavanAppLockerActivityCompletedResult
                {
                    Success = result.Success
                              && appLockerDoorActivityResult.Success
                              && anonymousAppLockerDoorActivityResult.Success
                };

                _logger.LogDebug($"{methodId} Sending SyncSeldavanAppLockerActivityCompletedResult ({overallResult.Guid}) message to be handled...");

                // Subscribers must use the SyncSeldavanAppLockerActivityCompletedResult type and
                // its class name as the message key to receive this result.
                _mainThreadService.RunOnMainThread(() =>
                {
                    _messagingCenter.Send(overallResult, nameof(SyncSeldavanAppLockerActivityCompletedResult));
                });

            }, token);

        }

        /// <summary>
        /// Uploads FieldPersonAppLockActivity rows to the locker activity URL. An empty table
        /// returns success without any network call.
        /// </summary>
        private async Task<SyncSeldavanAppLockerActivityCompletedResult> PerformAppLockEventSynchronisation()
        {
            var methodId = $"{ClassName}.[PerformAppLockEventSynchronisation]";

            // The Where(x => true) filter keeps every row. All stored rows are read into memory
            // and sent as one batch.
            var rawData = _sqliteConnection.Table<FieldPersonAppLockActivity>().Where(x => true).ToList();

            if (rawData.Count == 0)
            {
                _logger.LogDebug($"{methodId} No app lock activity recorded - no synching to be carried out");
                return new SyncSeldavanAppLockerActivityCompletedResult() {Success = true};
            }

            // The converted list, not the raw rows, is what gets serialised and sent. The raw rows
            // are kept for the delete step below.
            var tempEvents = Mapper.Map(rawData);

            _logger.LogDebug($"Number of activities to sync : {tempEvents.Count}");

            var events = tempEvents.ToJsonStringWithAutoTypeNameHandling();

            var response = await SendEventData(events);

            // Only the rows read above are deleted. A row stored after the read and before this
            // point survives and is sent on the next run.
            if (response.Success)
            {
                _logger.LogDebug("Removing data from db on device");
                foreach (var appLockerDoorActivity in rawData)
                {
                    _sqliteConnection.Delete(appLockerDoorActivity);
                }
            }
            else
            {
                _logger.LogError("Error sending AppLockerActivity");
            }

            // The send result is returned unchanged, so its Success feeds straight into the
            // combined flag in Run.
            return response;
        }

        /// <summary>
        /// Send the locker event data.
        /// </summary>
        /// <returns>True if the event data was sucessfully sent and response code is OK.</returns>
        /// <param name="eventStream">Event stream Instances.</param>
        private async Task<SyncSeldavanAppLockerActivityCompletedResult> SendEventData(string eventStream)
        {
            // The verbose log below writes the full JSON payload.
            _logger.LogDebug("SyncSeldavanAppLockerActivityTaskRunner:SendEventData");
            _logger.LogVerbose("Event stream : " + eventStream);

            // The payload is sent already serialised. The endpoint comes from configuration and is
            // converted with AsUri.
            var seldavanEntity = new PreSerialisedSubmitDataInstance()
            {
                Endpoint = _appConfiguration.SeldavanLockerActivityUrl().AsUri(),
                Instance = eventStream
            };

            _logger.LogDebug($"Transmitting : {seldavanEntity}");

            var response = await _dataTransmissionService.PostData(seldavanEntity);

            // A null response is treated as failure, so the caller keeps its rows.
            if (response == null)
            {
                _logger.LogError("Locker events could not be posted");
                return new SyncSeldavanAppLockerActivityCompletedResult() {Success = false};
            }

            // Any response whose IsSuccessStatusCode is true counts as success. A non-success
            // status logs the status code and reason phrase and returns false.
            var eventsSuccess = false;
            // Handle response
            if (response != null && !response.IsSuccessStatusCode)
            {
                _logger.LogError($"Error returned when posting locker events:\n{response.StatusCode} : {response.ReasonPhrase}");
            }
            else
            {
                eventsSuccess = true;
            }

            return new SyncSeldavanAppLockerActivityCompletedResult() { Success = eventsSuccess};
        }

        /// <summary>
        /// Performs the app locker door event synchronisation.
        /// AppLockerDoorActivity has been superceded by AppLockerActivity, this can be removed when all devices have been upgraded to v2.12
        /// </summary>
        /// <returns>True if the synchronisation was succesful</returns>
        [System.Obsolete("AppLockerDoorActivity has been superceded by AppLockerActivity - when all users have upgraded to v2.12 this can be removed.")]
        private async Task<SyncSeldavanAppLockerActivityCompletedResult> PerformAppLockerDoorEventSynchronisation()
        {
            // Legacy table that may still exist on devices whose database predates its removal.
            // Once it has been emptied, it is dropped below.
            var appLockerDoorActivityTableName = "FieldPersonAppLockerActivity";

            // A missing table is success with nothing to send. This lets the sync run on databases
            // where the table was never created or was already dropped.
            if (!TableExists(appLockerDoorActivityTableName))
            {
                _logger.LogDebug($"{appLockerDoorActivityTableName} table does not exist");
                return new SyncSeldavanAppLockerActivityCompletedResult() { Success = true };
            }

            var rawData = _sqliteConnection.Table<FieldPersonAppLockerActivity>().Where(x => true).ToList();

            if (rawData.Count == 0)
            {
                _logger.LogDebug("No app locker activity recorded - no synching to be carried out");
                // An empty table is dropped straight away. Later runs then take the TableExists
                // path above.
                _sqliteConnection.DropTable<FieldPersonAppLockerActivity>(); // we didn't drop this in the database migration
                return new SyncSeldavanAppLockerActivityCompletedResult() { Success = true };
            }

            // Rows are mapped to FieldPersonAppLockerDoorActivity transfer objects before
            // serialisation.
            List<FieldPersonAppLockerDoorActivity> tempEvents = Mapper.Map(rawData);

            _logger.LogDebug($"Number of activities to sync : {tempEvents.Count}");

            var events = tempEvents.ToJsonStringWithAutoTypeNameHandling();

            var response = await SendAppLockerDoorEventData(events);

            if (response.Success)
            {
                _logger.LogDebug("Removing data from db on device");
                foreach (var appLockerDoorActivity in rawData)
                {
                    _sqliteConnection.Delete(appLockerDoorActivity);
                }

                // After the rows are deleted, the table itself is dropped. On a failed post
                // neither happens, so the data is retried next run.
                _sqliteConnection.DropTable<FieldPersonAppLockerActivity>(); 
            }
            else
            {
                _logger.LogError("Error sending AppLockerDoorActivity");
            }

            return response;
        }

        /// <summary>
        /// Same send pattern as SendEventData, but it posts to the record app locker door activity
        /// URL.
        /// </summary>
        [System.Obsolete("AppLockerDoorActivity has been superceded by AppLockerActivity - when all users have upgraded to v2.12 this can be removed.")]
        private async Task<SyncSeldavanAppLockerActivityCompletedResult> SendAppLockerDoorEventData(string eventStream)
        {
            _logger.LogDebug("SyncSeldavanAppLockerActivityTaskRunner:SendEventDataOld");
            _logger.LogVerbose("Event stream : " + eventStream);

            var seldavanEntity = new PreSerialisedSubmitDataInstance()
            {
                Endpoint = _appConfiguration.SeldavanRecordAppLockerDoorActivityUrl().AsUri(),
                Instance = eventStream
            };

            _logger.LogDebug($"Transmitting : {seldavanEntity}");

            var response = await _dataTransmissionService.PostData(seldavanEntity);

            if (response == null)
            {
                _logger.LogError("Locker door activity events could not be posted");
                return new SyncSeldavanAppLockerActivityCompletedResult() { Success = false };
            }

            // Null is handled above. Here only IsSuccessStatusCode decides the result.
            var eventsSuccess = false;
            // Handle response
            if (response != null && !response.IsSuccessStatusCode)
            {
                _logger.LogError($"Error returned when posting app locker door events:\n{response.StatusCode} : {response.ReasonPhrase}");
            }
            else
            {
                eventsSuccess = true;
            }

            return new SyncSeldavanAppLockerActivityCompletedResult() {Success = eventsSuccess};
        }

        /// <summary>
        /// Performs the anonymous app locker door event synchronisation.
        /// </summary>
        /// <returns>True if the synchronisation was successful</returns>
        private async Task<SyncSeldavanAppLockerActivityCompletedResult> PerformAnonymousAppLockerDoorEventSynchronisation()
        {
            // Uploads AnonymousAppLockActivity rows to the anonymous locker activity URL. It uses
            // the same read, map, post, then delete sequence as the other syncs.
            var methodId = $"{ClassName}.[PerformAnonymousAppLockerDoorEventSynchronisation]";

            var rawData = _sqliteConnection.Table<AnonymousAppLockActivity>().Where(x => true).ToList();

            if (rawData.Count == 0)
            {
                _logger.LogDebug($"{methodId} No app lock activity recorded - no synching to be carried out");
                return new SyncSeldavanAppLockerActivityCompletedResult() { Success = true };
            }

            // Stored AnonymousAppLockActivity rows become AnonymousAppLockerActivity objects for
            // sending.
            List<AnonymousAppLockerActivity> tempEvents = Mapper.Map(rawData);

            _logger.LogDebug($"Number of activities to sync : {tempEvents.Count}");

            var events = tempEvents.ToJsonStringWithAutoTypeNameHandling();

            var response = await SendAnonymousEventData(events);

            // Deletion happens only on success, and only for the rows loaded above.
            if (response.Success)
            {
                _logger.LogDebug("Removing data from db on device");
                foreach (var appLockerDoorActivity in rawData)
                {
                    _sqliteConnection.Delete(appLockerDoorActivity);
                }
            }
            else
            {
                _logger.LogError("Error sending AppLockerActivity");
            }

            return response;
        }

        /// <summary>
        /// Same as SendEventData except for the configured anonymous endpoint and the log text.
        /// </summary>
        private async Task<SyncSeldavanAppLockerActivityCompletedResult> SendAnonymousEventData(string eventStream)
        {
            _logger.LogDebug("SyncSeldavanAppLockerActivityTaskRunner:SendAnonymousEventData");
            _logger.LogVerbose("Event stream : " + eventStream);

            var seldavanEntity = new PreSerialisedSubmitDataInstance()
            {
                Endpoint = _appConfiguration.SeldavanAnonymousLockerActivityUrl().AsUri(),
                Instance = eventStream
            };

            _logger.LogDebug($"Transmitting : {seldavanEntity}");

            var response = await _dataTransmissionService.PostData(seldavanEntity);

            if (response == null)
            {
                _logger.LogError("Locker events could not be posted");
                return new SyncSeldavanAppLockerActivityCompletedResult() { Success = false };
            }

            var eventsSuccess = false;
            // Handle response
            if (response != null && !response.IsSuccessStatusCode)
            {
                _logger.LogError($"Error returned when posting locker events:\n{response.StatusCode} : {response.ReasonPhrase}");
            }
            else
            {
                eventsSuccess = true;
            }

            return new SyncSeldavanAppLockerActivityCompletedResult() { Success = eventsSuccess };
        }

        /// <summary>
        /// Reports whether the table has any column info. An empty column list or any exception
        /// means the table is treated as absent, so a failing lookup skips the legacy sync instead
        /// of aborting Run.
        /// </summary>
        private bool TableExists(string tableName)
        {
            try
            {
                return _sqliteConnection.GetTableInfo(tableName).Count > 0;
            }
            catch 
            {
                return false;
            }
        }
    }
}
