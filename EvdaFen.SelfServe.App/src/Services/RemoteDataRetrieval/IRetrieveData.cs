/*
 * Retrieves an entity by id, optionally passing the last ETag; tokenName defaults to UserToken.
 */
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Services.RemoteDataRetrieval
{
    public interface IRetrieveData<T>
    {
        Task<RetrievalResult<T>> Retrieve(int id, string lastEtag = null, string tokenName = "UserToken");
    }
}
