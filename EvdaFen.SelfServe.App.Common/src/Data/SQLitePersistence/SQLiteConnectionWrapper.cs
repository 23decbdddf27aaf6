/*
 * Wraps one sqlite-net SQLiteConnection behind ISQLiteConnectionWrapper, so callers can depend on
 * the interface. Every member passes its arguments unchanged to the wrapped connection and returns
 * its result, adding no logic, locking or error handling. The connection is either passed in or
 * opened by a constructor from a path. Close and Dispose act on it directly, including one that
 * was passed in.
 */
using System;

namespace EvdaFen.SelfServe.App.Common.Data.SQLitePersistence
{
    public class SQLiteConnectionWrapper : ISQLiteConnectionWrapper
    {
        private readonly SQLite.SQLiteConnection _conn;

        public SQLiteConnectionWrapper(SQLite.SQLiteConnection conn)
        {
            _conn = conn;
        }

        /// <summary>
        /// Opens with the given key, which sqlite-net applies to encrypted databases, and uses the
        /// library's default open flags.
        /// </summary>
        public SQLiteConnectionWrapper(string databasePath, bool storeDateTimeAsTicks, object key)
        {
            var sqLiteConnectionString = new SQLite.SQLiteConnectionString(databasePath, storeDateTimeAsTicks, key);
            _conn = new SQLite.SQLiteConnection(sqLiteConnectionString);
        }

        /// <summary>
        /// The connection provider uses this overload with create, read-write and full-mutex flags
        /// and no key.
        /// </summary>
        public SQLiteConnectionWrapper(string databasePath, SQLite.SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks)
        {
            var sqLiteConnectionString = new SQLite.SQLiteConnectionString(databasePath, openFlags, storeDateTimeAsTicks);
            _conn = new SQLite.SQLiteConnection(sqLiteConnectionString);
        }

        /// <summary>
        /// sqlite-net creates the table if it is missing or adds new columns if it exists; the
        /// result says which.
        /// </summary>
        public SQLite.CreateTableResult CreateTable<T>(SQLite.CreateFlags createFlags = SQLite.CreateFlags.None)
        {
            return _conn.CreateTable<T>(createFlags);
        }

        public SQLite.CreateTableResult CreateTable(Type ty, SQLite.CreateFlags createFlags = SQLite.CreateFlags.None)
        {
            return _conn.CreateTable(ty, createFlags);
        }

        public void Close()
        {
            _conn.Close();
        }

        /// <summary>
        /// Deletes the row matching the object's primary key and returns the number of rows
        /// removed, 0 if none matched.
        /// </summary>
        public int Delete(object objectToDelete)
        {
            return _conn.Delete(objectToDelete);
        }

        public int Delete<T>(object primaryKey)
        {
            return _conn.Delete<T>(primaryKey);
        }

        public int Delete(object primaryKey, SQLite.TableMapping map)
        {
            return _conn.Delete(primaryKey, map);
        }

        /// <summary>
        /// Removes every row but keeps the table; returns the count removed.
        /// </summary>
        public int DeleteAll<T>()
        {
            return _conn.DeleteAll<T>();
        }

        public int DeleteAll(SQLite.TableMapping map)
        {
            return _conn.DeleteAll(map);
        }

        public void Dispose()
        {
            _conn.Dispose();
        }

        /// <summary>
        /// Removes the table and all its rows.
        /// </summary>
        public int DropTable<T>()
        {
            return _conn.DropTable<T>();
        }

        public int DropTable(SQLite.TableMapping map)
        {
            return _conn.DropTable(map);
        }

        /// <summary>
        /// Returns the number of rows changed by the statement.
        /// </summary>
        public int Execute(string query, params object[] args)
        {
            return _conn.Execute(query, args);
        }

        public T ExecuteScalar<T>(string query, params object[] args)
        {
            return _conn.ExecuteScalar<T>(query, args);
        }

        /// <summary>
        /// Returns the default value, null for classes, when no row has that key.
        /// </summary>
        public T Find<T>(object pk) where T : new()
        {
            return _conn.Find<T>(pk);
        }

        public System.Collections.Generic.List<SQLite.SQLiteConnection.ColumnInfo> GetTableInfo(string tableName)
        {
            return _conn.GetTableInfo(tableName);
        }

        public int Insert(object obj)
        {
            return _conn.Insert(obj);
        }

        public int Insert(object obj, Type objType)
        {
            return _conn.Insert(obj, objType);
        }

        /// <summary>
        /// `extra` is placed into the INSERT statement, for example "OR REPLACE".
        /// </summary>
        public int Insert(object obj, string extra)
        {
            return _conn.Insert(obj, extra);
        }

        public int Insert(object obj, string extra, Type objType)
        {
            return _conn.Insert(obj, extra, objType);
        }

        /// <summary>
        /// With runInTransaction true, all inserts share one transaction, so a failure rolls back
        /// the whole batch.
        /// </summary>
        public int InsertAll(System.Collections.IEnumerable objects, bool runInTransaction = true)
        {
            return _conn.InsertAll(objects, runInTransaction);
        }

        public int InsertAll(System.Collections.IEnumerable objects, string extra, bool runInTransaction = true)
        {
            return _conn.InsertAll(objects, extra, runInTransaction);
        }

        public int InsertAll(System.Collections.IEnumerable objects, Type objType, bool runInTransaction = true)
        {
            return _conn.InsertAll(objects, objType, runInTransaction);
        }

        /// <summary>
        /// Replaces any row with the same primary key, otherwise inserts one.
        /// </summary>
        public int InsertOrReplace(object obj)
        {
            return _conn.InsertOrReplace(obj);
        }

        public int InsertOrReplace(object obj, Type objType)
        {
            return _conn.InsertOrReplace(obj, objType);
        }

        /// <summary>
        /// Result columns are mapped to properties of T by name.
        /// </summary>
        public System.Collections.Generic.List<T> Query<T>(string query, params object[] args) where T : new()
        {
            return _conn.Query<T>(query, args);
        }

        public System.Collections.Generic.List<object> Query(SQLite.TableMapping map, string query, params object[] args)
        {
            return _conn.Query(map, query, args);
        }

        public System.Collections.Generic.List<T> QueryScalars<T>(string query, params object[] args)
        {
            return _conn.QueryScalars<T>(query, args);
        }

        /// <summary>
        /// Returns a lazy query that runs only when it is enumerated.
        /// </summary>
        public SQLite.TableQuery<T> Table<T>() where T : new()
        {
            return _conn.Table<T>();
        }

        /// <summary>
        /// Matches the row by primary key; returns 0 if no row matched.
        /// </summary>
        public int Update(object obj)
        {
            return _conn.Update(obj);
        }

        public int Update(object obj, Type objType)
        {
            return _conn.Update(obj, objType);
        }

        public int UpdateAll(System.Collections.IEnumerable objects, bool runInTransaction = true)
        {
            return _conn.UpdateAll(objects, runInTransaction);
        }
    }
}
