using System.Collections.Generic;
using System.Linq;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Services.RemoteDataRetrieval;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.Core.AppLocker;
using Polly;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.LockerStateRecording
{
    /// <summary>
    /// Provides methods to store 'Locker State' data locally
    /// </summary>
    public class LockerStateStore : ILockerStateStore
    {
        private readonly ILogger _logger;
        private readonly ISQLiteConnectionWrapper _sqliteConnection;

        public LockerStateStore(ILogger logger, ISQLiteConnectionWrapper sqliteConnection)
        {
            _logger = logger;
            _sqliteConnection = sqliteConnection;
        }

        /// <summary>
        /// Stores 'Locker State' record locally to be used by Background task later to upload to server
        /// </summary>
        /// <param name="lockId"></param>
        /// <param name="dynamicState"></param>
        public void SaveLockerState(int lockId, DynamicLockerState dynamicState)
        {
            // Logs the enum name of the state; a value outside the enum logs as empty.
            _logger.LogVerbose(
                $"{GetType().Name} - door [{lockId}] - calling {nameof(SaveLockerState)} with {nameof(DynamicLockerState)} {System.Enum.GetName(typeof(DynamicLockerState), dynamicState)}");

            var lockerState = new LockerState(lockId, dynamicState);

            // Each call inserts a new row, so repeated states for the same door accumulate until
            // they are deleted.
            _sqliteConnection.Insert(lockerState);
        }

        public void SaveLockerState(int siteId, int doorNumber, DynamicLockerState dynamicState)
        {
            _logger.LogVerbose(
                $"{GetType().Name} - site [{siteId}], door [{doorNumber}] - calling {nameof(SaveLockerState)} with {nameof(DynamicLockerState)} {System.Enum.GetName(typeof(DynamicLockerState), dynamicState)}");

            var lockerState = new LockerState(siteId, doorNumber, dynamicState);

            _sqliteConnection.Insert(lockerState);
        }

        /// <summary>
        /// Returns all stored 'Locker State' records
        /// </summary>
        /// <returns></returns>
        public List<LockerState> GetAllLockerStateData()
        {
            // The always-true filter returns every stored row.
            return _sqliteConnection.Table<LockerState>()
              .Where(x => true)
              .ToList();
        }

        /// <summary>
        /// Removes record from store
        /// </summary>
        /// <param name="data">Records to be deleted</param>
        public void DeleteLockerStateData(IList<LockerState> data)
        {
            foreach (var lockerState in data)
            {
                _sqliteConnection.Delete(lockerState);
            }
        }
    }
}
