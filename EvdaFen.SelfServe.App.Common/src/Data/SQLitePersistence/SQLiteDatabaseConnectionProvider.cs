/*
 * Opens the app's single SQLite database file and first moves any copy found in older folders to
 * the current folder. The returned connection works without a key. A missing file gets a new
 * database, and an existing plain database is used as is. An encrypted database that the vault key
 * opens is rekeyed to plain text. One that cannot be opened or rekeyed is deleted and recreated.
 * Each path logs the SQLite version before returning.
 */
using System;
using System.IO;
using EvdaFen.SelfServe.App.Common.Logging;

namespace EvdaFen.SelfServe.App.Common.Data.SQLitePersistence
{
    public class SQLiteDatabaseConnectionProvider : ISQLiteDatabaseConnectionProvider
    {
        private readonly IDatabaseFolderLocationProvider _databasFolderLocationProvider;
        private readonly ILogger _logger;

        public SQLiteDatabaseConnectionProvider(IDatabaseFolderLocationProvider databasFolderLocationProvider, ILogger logger)
        {
            _databasFolderLocationProvider = databasFolderLocationProvider;
            _logger = logger;
        }

        private static string ClassName => "[SQLiteDatabaseConnectionProvider]";

        public ISQLiteConnectionWrapper DbConnection()
        {
            var methodName = ClassName + ".[DbConnection]";

            var fullPath = GetDatabaseFilePath();

            // A new empty database
            if (!File.Exists(fullPath))
            {
                _logger.LogDebug(methodName + " Database file path [" + fullPath +
                                 "] does not exist - creating new connection");
                var emptyDomainDatabaseConnection = OpenConnection(fullPath);
                LogVersion(emptyDomainDatabaseConnection);
                return emptyDomainDatabaseConnection;
            }

            _logger.LogDebug(methodName + " Database file path [" + fullPath + "] exists");

            var unknownDatabaseConnection = OpenConnection(fullPath);
            // IsDatabaseEncrypted treats any read failure as encrypted, so a corrupt file also
            // goes down the key path.
            var encrypted = IsDatabaseEncrypted(unknownDatabaseConnection);
            if (!encrypted)
            {
                _logger.LogDebug(methodName + " Database [" + fullPath + "] is not encrypted and ready for use");
                LogVersion(unknownDatabaseConnection);
                return unknownDatabaseConnection;
            }

            var canReadEncryptedDatabase = CanReadEncryptedDatabase(unknownDatabaseConnection);

            // Here the data is lost: the file is deleted and an empty database is created in its
            // place.
            if (!canReadEncryptedDatabase)
            {
                _logger.LogDebug(methodName + " Database [" + fullPath +
                                 "] is encrypted but can't be opened - deleting and opening new database");
                var newDatabaseConnection = DeleteAndOpen(unknownDatabaseConnection, fullPath);
                LogVersion(newDatabaseConnection);
                return newDatabaseConnection;
            }

            // Only the rekey path is wrapped; a failure is logged and rethrown, and the file is
            // left on disk.
            try
            {
                _logger.LogDebug(methodName + " Database [" + fullPath +
                                 "] is encrypted and can be opened - rekeying database");
                RekeyDatabaseToPlainText(unknownDatabaseConnection);
                // Probing again after the rekey confirms that plain reads work; if they still
                // fail, the file is recreated.
                encrypted = IsDatabaseEncrypted(unknownDatabaseConnection);
                if (!encrypted)
                {
                    _logger.LogDebug(methodName + " Database [" + fullPath +
                                     "] successfully rekeyed and ready for use");
                }
                else
                {
                    _logger.LogDebug(methodName + " Database [" + fullPath +
                                     "] could not be rekeyed - deleting and opening new database");
                    unknownDatabaseConnection = DeleteAndOpen(unknownDatabaseConnection, fullPath);
                }

                LogVersion(unknownDatabaseConnection);
                return unknownDatabaseConnection;
            }
            catch (Exception e)
            {
                _logger.LogError($"{methodName} Error initialising database - {e}");
                throw;
            }
        }

        private string GetDatabaseFilePath()
        {
            var methodName = ClassName + ".[GetDatabaseFilePath]";

            var databaseFileName = "SeldavanMobile.db3";
            var newFolderPath = _databasFolderLocationProvider.GetFolderLocation();

            var newFullPath = Path.Combine(newFolderPath, databaseFileName);

            // Migration - Check if old folder contains a database and move it if required.
            try
            {
                var oldFolderPaths = _databasFolderLocationProvider.GetOldPaths();
                // Each old folder holding the file overwrites whatever is at the new path. If
                // several folders hold it, the last one listed wins, and an existing current
                // database is replaced.
                foreach (var oldFolderPath in oldFolderPaths)
                {
                    var fullFile = Path.Combine(oldFolderPath, databaseFileName);

                    if (File.Exists(fullFile))
                    {
                        if (File.Exists(newFullPath))
                            File.Delete(newFullPath);

                        File.Move(fullFile, newFullPath);
                    }
                }
            }
            catch (Exception exception)
            {
                // Migration errors go to the console, not the logger, and the new path is returned
                // anyway.
                Console.WriteLine(exception);
            }


            _logger.LogDebug(methodName + " Using database file path [" + newFullPath + "]");

            return newFullPath;
        }

        private ISQLiteConnectionWrapper OpenConnection(string fullPath)
        {
            var methodName = ClassName + ".[OpenConnection]";
            // Create makes the file if it is missing, FullMutex serialises use of this connection
            // across threads, and true stores DateTime values as ticks.
            var openConnection = new SQLiteConnectionWrapper(fullPath, SQLite.SQLiteOpenFlags.Create | SQLite.SQLiteOpenFlags.ReadWrite | SQLite.SQLiteOpenFlags.FullMutex, true);
            _logger.LogDebug(methodName + " Created database connection to database file path [" + fullPath + "]");
            return openConnection;
        }

        private ISQLiteConnectionWrapper DeleteAndOpen(ISQLiteConnectionWrapper conn, string fullPath)
        {
            var methodName = ClassName + ".[DeleteAndOpen]";
            // Closing first releases the file handle so that File.Delete can remove it.
            conn.Close();
            _logger.LogDebug(methodName + " Deleting file " + fullPath);
            File.Delete(fullPath);
            _logger.LogDebug(methodName + " Database [" + fullPath + "] has been deleted - returning a new connection");
            return OpenConnection(fullPath);
        }

        private bool IsDatabaseEncrypted(ISQLiteConnectionWrapper conn)
        {
            var methodName = ClassName + ".[IsDatabaseEncrypted]";

            var encrypted = true;

            try
            {
                // A plain database can always read sqlite_master; on an encrypted file with no key
                // the read throws, and the catch reports encrypted. COUNT(*) is never negative, so
                // a successful read always gives false.
                var countQuery = "SELECT COUNT(*) FROM sqlite_master";
                var countScalar = conn.ExecuteScalar<int>(countQuery);
                _logger.LogDebug(string.Format("{0} sqlite_master count [{1}]", methodName, countScalar));
                encrypted = countScalar < 0;
            }
            catch (Exception e)
            {
                _logger.LogDebug(string.Format("{0} caught exception trying to read sqlite database - assuming database is encrypted - {1}", methodName, e));
                encrypted = true;
            }

            _logger.LogDebug(string.Format("{0} Database encrypted [{1}]", methodName, encrypted));
            return encrypted;
        }

        private bool CanReadEncryptedDatabase(ISQLiteConnectionWrapper conn)
        {
            var methodName = ClassName + ".[CanReadEncryptedDatabase]";

            var result = false;

            var pragmaKeyQuery = $"PRAGMA key={EvdaFenVault.Database.Key}";

            try
            {
                var pragmaKeyStatus = conn.ExecuteScalar<string>(pragmaKeyQuery);

                // Any answer other than "ok", including null, leaves the result false.
                if (!string.Equals("ok", pragmaKeyStatus))
                {
                    _logger.LogDebug(methodName + " PRAGMA key did not return ok - result: [" + (pragmaKeyStatus ?? "null") + "]");
                }
                else
                {
                    _logger.LogDebug(methodName + " PRAGMA key returned ok - checking sqlite_master");
                    var countQuery = "SELECT COUNT(*) FROM sqlite_master";
                    var countResult = conn.ExecuteScalar<int>(countQuery);
                    _logger.LogDebug(string.Format("{0} sqlite_master count [{1}]", methodName, countResult));

                    // A count of 0 or more means the key made the schema readable; a wrong key
                    // makes the query throw, which is caught below as false.
                    result = countResult >= 0;
                }
            }
            catch (Exception e)
            {
                _logger.LogDebug(string.Format("{0} caught exception trying to read encrypted sqlite database - {1}", methodName, e));
                result = false;
            }

            _logger.LogDebug(string.Format("{0} Can read encrypted database [{1}]", methodName, result));

            return result;
        }

        private void RekeyDatabaseToPlainText(ISQLiteConnectionWrapper conn)
        {
            var methodName = ClassName + ".[RekeyDatabaseToPlainText]";
            // Setting an empty key removes encryption in place. This relies on the key applied
            // earlier by CanReadEncryptedDatabase on the same connection. The result is only
            // logged, so DbConnection judges success by probing again.
            var rekeyQuery = "PRAGMA rekey=''";
            var rekeyResult = conn.ExecuteScalar<string>(rekeyQuery);

            _logger.LogDebug(methodName + " PRAGMA rekey returned [" + (rekeyResult ?? "null") + "]");
        }

        private void LogVersion(ISQLiteConnectionWrapper conn)
        {
            var methodName = ClassName + ".[LogVersion]";

            // This is also the last query on every path; if it fails, the error reaches
            // DbConnection's caller.
            var version = conn.ExecuteScalar<string>("select sqlite_version();");

            _logger.LogDebug(methodName + " Using SQLite version [" + (version ?? "null") + "]");
        }
    }
}
