/*
 * Generic entity access: fetch with or without an id, optionally offline only; read from the cache
 * synchronously; refresh asynchronously; or delete by id.
 */
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IEntityService<T>
    {
        Task<T> GetEntity(bool useOffLineDataOnly = false);
        Task<T> GetEntity(int id, bool useOffLineDataOnly = false, string tokenName = "UserToken");
        T GetEntityFromCache();
        T GetEntityFromCache(int id);
        void DeleteEntity(int id);
        Task<T> RefreshAsync();
        Task<T> RefreshAsync(int id);
    }
}
