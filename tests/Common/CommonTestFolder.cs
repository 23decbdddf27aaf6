using System;
using System.IO;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using EvdaFen.SelfServe.App.Common.Logging;

namespace EvdaFen.Tests.Common
{
    /// <summary>
    /// A temporary folder that stands in for the phone's data, log and database folders, with the
    /// app's logger and SQLite database opened in it the way the container opens them.
    /// </summary>
    public sealed class CommonTestFolder : IDatabaseFolderLocationProvider, ILogFolderLocationProvider, IDisposable
    {
        private ISQLiteConnectionWrapper _connection;

        public CommonTestFolder()
        {
            Path = Directory.CreateTempSubdirectory("evdafen-common-").FullName;
            Logger = new FileLogger(this, new Lazy<IAppConfiguration>(() => new SsApiMockConfiguration()));
            Logger.Initialise();
        }

        public string Path { get; }

        public ILogger Logger { get; }

        /// <summary>
        /// Opens the database file in this folder again, as a new start of the app does.
        /// </summary>
        public ISQLiteConnectionWrapper OpenDatabase()
        {
            _connection?.Close();
            _connection = new SQLiteDatabaseConnectionProvider(this, Logger).DbConnection().BuildTables();
            return _connection;
        }

        public string GetFolderLocation() => Path;

        public string[] GetOldPaths() => new string[0];

        public void Dispose()
        {
            _connection?.Close();
            Logger.Close();
            Directory.Delete(Path, true);
        }
    }
}
