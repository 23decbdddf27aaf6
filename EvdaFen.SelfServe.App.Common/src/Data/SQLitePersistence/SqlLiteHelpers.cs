/*
 * Extension methods that create or drop every local table on a connection in one call and return
 * the connection for chaining.
 */
namespace EvdaFen.SelfServe.App.Common.Data.SQLitePersistence
{
    public static class SqlLiteHelpers
    {
        /// <summary>
        /// sqlite-net keeps existing tables and their rows and only adds missing columns, so this
        /// can run on every start without losing data.
        /// </summary>
        public static ISQLiteConnectionWrapper BuildTables(this ISQLiteConnectionWrapper connection)
        {
            connection.CreateTable<DevModeControlToggle>();
            connection.CreateTable<FieldPersonAppLockActivity>();
            connection.CreateTable<AnonymousAppLockActivity>();
            connection.CreateTable<LockerInfo>();
            connection.CreateTable<LockerState>();
            connection.CreateTable<LockSimulatorJsonConfiguration>();
            connection.CreateTable<ReturnsLockerActivity>();
            connection.CreateTable<Setting>();
            connection.CreateTable<Token>();
            connection.CreateTable<UserPreference>();

            return connection;
        }

        /// <summary>
        /// Deletes every table that BuildTables creates, along with all its data. A new table type
        /// has to be added to both lists, or it will be missed by one of them.
        /// </summary>
        public static ISQLiteConnectionWrapper DropTables(this ISQLiteConnectionWrapper connection)
        {
            connection.DropTable<DevModeControlToggle>();
            connection.DropTable<FieldPersonAppLockActivity>();
            connection.DropTable<AnonymousAppLockActivity>();
            connection.DropTable<LockerInfo>();
            connection.DropTable<LockerState>();
            connection.DropTable<LockSimulatorJsonConfiguration>();
            connection.DropTable<ReturnsLockerActivity>();
            connection.DropTable<Setting>();
            connection.DropTable<Token>();
            connection.DropTable<UserPreference>();

            return connection;
        }
    }
}
