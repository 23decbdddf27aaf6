/*
 * Gets, clears and saves one instance of T, with Save reporting success as a bool.
 */
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Common.Services
{
    public interface IInstanceService<T>
    {
        T GetInstance();

        void Clear();

        Task<bool> Save(T instance);
    }
}
