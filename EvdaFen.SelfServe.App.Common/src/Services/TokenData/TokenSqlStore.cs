namespace EvdaFen.SelfServe.App.Common.Services.TokenData
{
    using EvdaFen.SelfServe.App.Common.Data;
    using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
    using EvdaFen.SelfServe.App.Common.Logging;

    /// <summary>
    /// Persists the tokens using SQL.
    /// </summary>
    public class TokenSqlStore : BaseSQLiteStore<Token>, ITokenStore
    {
        /// <summary>
        /// All storage behaviour comes from BaseSQLiteStore; this type only fixes the row type to
        /// Token.
        /// </summary>
        public TokenSqlStore(ILogger logger, ISQLiteConnectionWrapper connection)
            : base(logger, connection)
        {
        }
    }
}
