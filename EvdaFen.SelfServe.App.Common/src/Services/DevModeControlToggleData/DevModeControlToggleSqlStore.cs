namespace EvdaFen.SelfServe.App.Common.Services.DevModeControlToggleData
{
    using System.Collections.Generic;
    using System.Linq;
    using EvdaFen.SelfServe.App.Common.Data;
    using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
    using EvdaFen.SelfServe.App.Common.Enums;
    using EvdaFen.SelfServe.App.Common.Logging;

    /// <summary>
    /// Persists the developer test toggles using SQL.
    /// </summary>
    public class DevModeControlToggleSqlStore : BaseSQLiteStore<DevModeControlToggle>, IDevModeControlToggleStore
    {
        public DevModeControlToggleSqlStore(ILogger logger, ISQLiteConnectionWrapper connection)
            : base(logger, connection)
        {
        }

        /// <summary>
        /// Returns a new list on each call, holding only toggles of the given category; with no
        /// matches the list is empty.
        /// </summary>
        public IList<DevModeControlToggle> GetToggles(DevModeControlToggleCategory devModeControlToggleCategory)
        {
            return Connection.Table<DevModeControlToggle>()
                .Where(x => x.Category == devModeControlToggleCategory)
                .ToList();
        }
    }
}
