namespace EvdaFen.SelfServe.App.Common.Services.SettingsData
{
    using EvdaFen.SelfServe.App.Common.Data;
    using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
    using EvdaFen.SelfServe.App.Common.Logging;

    /// <summary>
    /// Persists the app settings using SQL.
    /// </summary>
    public class SettingsSqlStore : BaseSQLiteStore<Setting>, ISettingsStore
    {
        /// <summary>
        /// All storage behaviour for Setting rows comes from BaseSQLiteStore; this class only binds
        /// it to ISettingsStore and the given connection.
        /// </summary>
        private static string ClassName => "[SettingsSqlStore]";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logger">Logger instance.</param>
        /// <param name="connection">SQLite connection.</param>
        public SettingsSqlStore(ILogger logger, ISQLiteConnectionWrapper connection)
            : base(logger, connection)
        {
        }
    }
}
