/*
 * Mirrors the sqlite-net SQLiteConnection API behind an interface, covering table creation and
 * dropping, queries, inserts, updates, deletes and closing. As in sqlite-net, the int results of
 * Insert, Update, Delete and Execute are counts of affected rows, and CreateTable reports whether
 * the table was created or migrated.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using SQLite;

namespace EvdaFen.SelfServe.App.Common.Data.SQLitePersistence
{
    public interface ISQLiteConnectionWrapper
    {
        CreateTableResult CreateTable<T>(CreateFlags createFlags = CreateFlags.None);
        CreateTableResult CreateTable(Type ty, CreateFlags createFlags = CreateFlags.None);
        void Close();
        int Delete(object objectToDelete);
        int Delete<T>(object primaryKey);
        int Delete(object primaryKey, TableMapping map);
        int DeleteAll<T>();
        int DeleteAll(TableMapping map);
        /// <summary>
        /// In sqlite-net, Dispose closes the connection, so Close and Dispose should not be treated
        /// as separate lifetimes.
        /// </summary>
        void Dispose();
        int DropTable<T>();
        int DropTable(TableMapping map);
        int Execute(string query, params object[] args);
        T ExecuteScalar<T>(string query, params object[] args);
        /// <summary>
        /// In sqlite-net, Find returns the default value instead of throwing when no row has the
        /// key.
        /// </summary>
        T Find<T>(object pk) where T : new();
        List<SQLiteConnection.ColumnInfo> GetTableInfo(string tableName);
        int Insert(object obj);
        int Insert(object obj, Type objType);
        int Insert(object obj, string extra);
        int Insert(object obj, string extra, Type objType);
        /// <summary>
        /// runInTransaction defaults to true, so a batch is written in one transaction unless the
        /// caller opts out.
        /// </summary>
        int InsertAll(IEnumerable objects, bool runInTransaction = true);
        int InsertAll(IEnumerable objects, string extra, bool runInTransaction = true);
        int InsertAll(IEnumerable objects, Type objType, bool runInTransaction = true);
        /// <summary>
        /// Follows SQLite's INSERT OR REPLACE: a row that conflicts on the primary key or a unique
        /// constraint is replaced.
        /// </summary>
        int InsertOrReplace(object obj);
        int InsertOrReplace(object obj, Type objType);
        List<T> Query<T>(string query, params object[] args) where T : new();
        List<object> Query(TableMapping map, string query, params object[] args);
        List<T> QueryScalars<T>(string query, params object[] args);
        TableQuery<T> Table<T>() where T : new();
        int Update(object obj);
        int Update(object obj, Type objType);
        int UpdateAll(IEnumerable objects, bool runInTransaction = true);
    }
}
