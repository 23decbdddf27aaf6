using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.Services;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Keeps what happened at each locker during a returns flow in SQLite, one row per lock: a
    /// later activity at the same lock replaces the earlier one. Rows last until they expire.
    /// </summary>
    public class ReturnsLockerActivitySqlService : IReturnsLockerActivityService
    {
        private readonly ISQLiteConnectionWrapper _connection;
        private readonly ILogger _logger;

        private static string ClassName => "[ReturnsLockerActivitySqlService]";

        public ReturnsLockerActivitySqlService(ISQLiteConnectionWrapper connection, ILogger logger)
        {
            _connection = connection;
            _logger = logger;
        }

        public void AddActivity(ReturnsLockerActivity activity)
        {
            var methodId = $"{ClassName}.[AddActivity]";
            _logger.LogDebug($"{methodId} Lock [{activity.LockId}] {activity.ReturnsLockerActivityCode} in flow {activity.ReturnsFlowId}");

            _connection.InsertOrReplace(activity);
        }

        /// <summary>
        /// The lockers the flow turned down (everything but Accepted) that have not yet expired.
        /// </summary>
        public IList<ReturnsLockerActivity> ReturnRejectedActivities(Guid returnsFlowId)
        {
            var now = DateTime.UtcNow;

            return _connection.Table<ReturnsLockerActivity>()
                .Where(x => x.ReturnsFlowId == returnsFlowId && x.ReturnsLockerActivityCode != ReturnsLockerActivityCode.Accepted)
                .ToList()
                .Where(x => x.ExpiryDateTimeUtc >= now)
                .ToList();
        }

        public void ClearExpiredActivities()
        {
            var methodId = $"{ClassName}.[ClearExpiredActivities]";

            var removed = _connection.Execute("DELETE FROM ReturnsLockerActivity WHERE ExpiryDateTimeUtc < ?", DateTime.UtcNow);
            _logger.LogDebug($"{methodId} Removed {removed} expired activities");
        }
    }
}
