/*
 * Returns engineer collection and return open operations as async lists. Single reopen operations
 * are looked up by lock id, and collection reopens can be anonymous. A collection-code operation
 * is looked up by a hash string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IDynamicOpenOperationService
    {
        Task<List<EngineerCollectionOperation>> GetEngineerCollectionOpenOperationsAsync();
        Task<List<EngineerReturnOperation>> GetEngineerReturnOpenOperationsAsync();
        EngineerCollectionReopenOperation GetEngineerCollectionReopenOperation(int lockId, bool anonymous = false);
        EngineerReturnReopenOperation GetEngineerReturnReopenOperation(int lockId);
        CollectionCodeOperation GetCollectionCodeOperation(string hash);
    }
}
