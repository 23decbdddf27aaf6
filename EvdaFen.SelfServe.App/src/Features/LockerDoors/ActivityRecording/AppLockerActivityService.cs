/*
 * Records locker door events in two layers. AppLockerActivityService takes each open, close,
 * reopen and reclose, logs it and passes it to an inner handler. It then calls the matching On
 * method on every registered callback. AppLockerActivitySqlService is a handler that inserts one
 * SQLite row per event. The row is tied to a field person when an id is given and is anonymous
 * when the id is null. Callbacks run only after the handler returns, so if the handler throws, no
 * callback runs for that event.
 */
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Services;
using Xamarin.Forms.Internals;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.ActivityRecording
{
    /// <summary>
    /// Implements the handler interface too, so callers can use it wherever a plain handler is
    /// expected while still getting the callback fan-out.
    /// </summary>
    public class AppLockerActivityService : IAppLockerActivityService, IAppLockerActivityHandler
    {
        private readonly IAppLockerActivityHandler _handler;
        private readonly ILogger _logger;
        /// <summary>
        /// Callbacks are notified in array order. An exception thrown by one callback stops the
        /// callbacks after it.
        /// </summary>
        private readonly IAppLockerActivityCallBack[] _callBacks;

        public AppLockerActivityService(IAppLockerActivityHandler handler, ILogger logger,
            IAppLockerActivityCallBack[] callBacks)
        {
            _handler = handler;
            _logger = logger;
            _callBacks = callBacks;
        }

        public void HandleDoorOpening(int lockId, int? fieldPersonId, bool isJobBasedCollection = false)
        {
            _logger.LogDebug($"{nameof(HandleDoorOpening)}");
            // The event is handed to the handler before any callback is told, so callbacks that
            // start a sync can find the event already recorded by a storing handler.
            _handler.HandleDoorOpening(lockId, fieldPersonId, isJobBasedCollection);
            _callBacks.ForEach(x => x.OnOpen());
        }

        public void HandleDoorClosing(int lockId, int? fieldPersonId)
        {
            _logger.LogDebug($"{nameof(HandleDoorClosing)}");
            _handler.HandleDoorClosing(lockId, fieldPersonId);
            _callBacks.ForEach(x => x.OnClose());
        }

        public void HandleDoorReOpening(int lockId, int? fieldPersonId)
        {
            _logger.LogDebug($"{nameof(HandleDoorReOpening)}");
            _handler.HandleDoorReOpening(lockId, fieldPersonId);
            _callBacks.ForEach(x => x.OnReopen());
        }

        public void HandleDoorReClosing(int lockId, int? fieldPersonId)
        {
            _logger.LogDebug($"{nameof(HandleDoorReClosing)}");
            _handler.HandleDoorReClosing(lockId, fieldPersonId);
            _callBacks.ForEach(x => x.OnReclose());
        }
    }

    /// <summary>
    /// Stores door events as rows through the SQLite connection wrapper. It picks the record type
    /// from whether a field person id was supplied.
    /// </summary>
    public class AppLockerActivitySqlService : IAppLockerActivityHandler
    {
        private readonly ISQLiteConnectionWrapper _connection;

        public AppLockerActivitySqlService(ISQLiteConnectionWrapper connection)
        {
            _connection = connection;
        }

        public void HandleDoorOpening(int lockId, int? fieldPersonId, bool isJobBasedCollection = false)
        {
            // A null id gives an anonymous record. The job-based collection flag is passed on only
            // for field-person opening events and is dropped for anonymous ones.
            if (fieldPersonId != null)
                _connection.Insert(
                    FieldPersonAppLockActivity.GenerateOpenDoorEvent(fieldPersonId.Value, lockId,
                        isJobBasedCollection));
            else
                _connection.Insert(AnonymousAppLockActivity.GenerateOpenDoorEvent(lockId));
        }

        public void HandleDoorClosing(int lockId, int? fieldPersonId)
        {
            if (fieldPersonId != null)
                _connection.Insert(FieldPersonAppLockActivity.GenerateCloseDoorEvent(fieldPersonId.Value, lockId));
            else
                _connection.Insert(AnonymousAppLockActivity.GenerateCloseDoorEvent(lockId));
        }

        public void HandleDoorReOpening(int lockId, int? fieldPersonId)
        {
            if (fieldPersonId != null)
                _connection.Insert(FieldPersonAppLockActivity.GenerateReOpenDoorEvent(fieldPersonId.Value, lockId));
            else
                _connection.Insert(AnonymousAppLockActivity.GenerateReOpenDoorEvent(lockId));
        }

        public void HandleDoorReClosing(int lockId, int? fieldPersonId)
        {
            if (fieldPersonId != null)
                _connection.Insert(FieldPersonAppLockActivity.GenerateReCloseDoorEvent(fieldPersonId.Value, lockId));
            else
                _connection.Insert(AnonymousAppLockActivity.GenerateReCloseDoorEvent(lockId));
        }
    }
}
