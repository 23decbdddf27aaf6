/*
 * A generic store keyed by primary key, with single and batch store, get all, and remove.
 */
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Common.Services
{
    public interface IBaseSQLiteStore<T>
    {
        T Get(object pk);
        IList<T> GetAll();
        int Store(T obj);
        void Store(IList<T> objs);
        void Remove(object pk);
        void RemoveAll();
    }
}
