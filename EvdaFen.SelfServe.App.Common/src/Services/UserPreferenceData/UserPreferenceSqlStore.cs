namespace EvdaFen.SelfServe.App.Common.Services.UserPreferenceData
{
    using EvdaFen.SelfServe.App.Common.Data;
    using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
    using EvdaFen.SelfServe.App.Common.Logging;

    /// <summary>
    /// Persists the user preferences using SQL.
    /// </summary>
    public class UserPreferenceSqlStore : BaseSQLiteStore<UserPreference>, IUserPreferenceStore
    {
        /// <summary>
        /// All storage behaviour comes from BaseSQLiteStore; this type only fixes the row type to
        /// UserPreference.
        /// </summary>
        public UserPreferenceSqlStore(ILogger logger, ISQLiteConnectionWrapper connection)
            : base(logger, connection)
        {
        }
    }
}
