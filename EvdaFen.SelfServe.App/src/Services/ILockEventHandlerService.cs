/*
 * Records lock events: delivery-collection and dynamic state changes, closed and assumed-closed
 * doors, reopen activity, and completed operations for engineer collections, engineer returns and
 * collection codes. Lock ids arrive as long in the operation, reopen and delivery-collection
 * methods but as int in RecordLockerStateChange.
 */
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common.Models;

namespace EvdaFen.SelfServe.App.Services
{
    public interface ILockEventHandlerService
    {
        void SetDeliveryCollectionState(long lockId, DeliveryCollectionState state);
        void RecordLockerStateChange(int lockId, DynamicLockerState dynamicState);
        void HandleDoorClosed(LockOpenInstruction lockOpenInstruction, IAppLockModel appLock, AppLockClosedEventArgs args, int? fieldPersonId);
        void HandleDoorAssumedClosed(LockOpenInstruction lockOpenInstruction, IAppLockModel appLock, AppLockClosedEventArgs args, int? fieldPersonId);
        Task HandleEngineerCollectionOperationAsync(long argsLockId, int argsTimeTakenInMilliseconds, int fieldPersonId);
        Task HandleEngineerReturnOperationAsync(long argsLockId, int argsTimeTakenInMilliseconds, int fieldPersonId);
        /// <summary>
        /// Unlike the engineer handlers above, this takes a nullable fieldPersonId, so a
        /// collection-code operation can be handled with no field person.
        /// </summary>
        Task HandleCollectionCodeOperationAsync(long argsLockId, int argsTimeTakenInMilliseconds, int? fieldPersonId);
        void RecordLockReOpeningActivity(long argsLockId, int argsTimeTakenInMilliseconds, int? fieldPersonId);
    }
}
