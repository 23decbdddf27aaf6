/*
 * Hands out the ISQLiteConnectionWrapper through which database access goes.
 */
namespace EvdaFen.SelfServe.App.Common.Data.SQLitePersistence
{
    public interface ISQLiteDatabaseConnectionProvider
    {
        ISQLiteConnectionWrapper DbConnection();
    }
}
