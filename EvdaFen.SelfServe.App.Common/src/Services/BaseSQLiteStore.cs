using System;
using System.Collections.Generic;
using System.Linq;
using EvdaFen.SelfServe.App.Common.Data.SQLitePersistence;
using EvdaFen.SelfServe.App.Common.Logging;
using SQLite;

namespace EvdaFen.SelfServe.App.Common.Services
{
    /// <summary>
    /// Keeps rows of T in its own table, found by primary key. Storing a row whose key already
    /// exists replaces it; a row with an auto-increment key of 0 is inserted and gets a new key.
    /// </summary>
    public abstract class BaseSQLiteStore<T> : IBaseSQLiteStore<T> where T : new()
    {
        private static readonly TableMapping Mapping = new TableMapping(typeof(T));

        protected readonly ILogger Logger;
        protected readonly ISQLiteConnectionWrapper Connection;

        protected BaseSQLiteStore(ILogger logger, ISQLiteConnectionWrapper connection)
        {
            Logger = logger;
            Connection = connection;
        }

        public virtual T Get(object pk)
        {
            return Connection.Find<T>(pk);
        }

        public virtual IList<T> GetAll()
        {
            return Connection.Table<T>().ToList();
        }

        /// <summary>
        /// Returns the number of rows written, 1 when the row was stored.
        /// </summary>
        public virtual int Store(T obj)
        {
            var pk = Mapping.PK;
            if (pk != null && pk.IsAutoInc && Convert.ToInt64(pk.GetValue(obj)) == 0)
                return Connection.Insert(obj);

            return Connection.InsertOrReplace(obj);
        }

        /// <summary>
        /// A null list stores nothing.
        /// </summary>
        public virtual void Store(IList<T> objs)
        {
            if (objs == null) return;

            foreach (var obj in objs)
                Store(obj);
        }

        /// <summary>
        /// Takes either the primary key or the row itself.
        /// </summary>
        public virtual void Remove(object pk)
        {
            if (pk is T obj)
                Connection.Delete(obj);
            else
                Connection.Delete<T>(pk);
        }

        public virtual void RemoveAll()
        {
            Connection.DeleteAll<T>();
        }
    }
}
