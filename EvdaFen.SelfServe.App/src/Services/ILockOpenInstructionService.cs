/*
 * Turns locks to open into LockOpenInstruction lists for collections, returns, reopens and
 * collection codes. Only the collection and return builders return a Task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;

namespace EvdaFen.SelfServe.App.Services
{
    public interface ILockOpenInstructionService
    {
        Task<List<LockOpenInstruction>> CreateCollectionLockOpenInstructionsAsync(IList<IAppLockModel> locksToOpen, bool validCollectionsOnly);

        /// <summary>
        /// Besides the validReturnsOnly flag, this takes a separate list of lock ids alongside the
        /// locks to open.
        /// </summary>
        Task<List<LockOpenInstruction>> CreateReturnLockOpenInstructionsAsync(IList<IAppLockModel> locksToOpen, bool validReturnsOnly,
            IList<int> lockIds);
        List<LockOpenInstruction> CreateReopenLockOpenInstructions(IList<IAppLockModel> locksToOpen);
        List<LockOpenInstruction> CreateCollectionCodeLockOpenInstructionsAsync(IList<IAppLockModel> locksToOpen, string companyCode, string collectionCode);
        List<LockOpenInstruction> CreateCollectionCodeReopenLockOpenInstructions(IList<IAppLockModel> locksToOpen,
            bool anonymous);
    }
}
