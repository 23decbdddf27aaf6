/*
 * Holds preset lock lists as JSON text, in the array shape that JsonLockDeserialiser checks, which
 * TestBleAdapterHelper.SetConfig picks by config number to build a simulated adapter.
 */
namespace EvdaFen.SelfServe.App.Simulator
{
    public class Consts
    {
        /// <summary>
        /// An empty JSON array, so the adapter is built with no locks.
        /// </summary>
        public static readonly string NoLocks = "[]";
        /// <summary>
        /// One small lock, id 2365, in state ContainsDelivery; its engineer key and carrier
        /// free-door key satisfy the schema's either-or key rules.
        /// </summary>
        public static string ContainsDelivery = @"[
                {
                    LockId: 2365,
                    MasterDoorKey: '05508227a7af2d80864a1c717ac179e5',
                    Size: 'Small',
                    DynamicLockerState:'ContainsDelivery',
                    EncryptionKey: '05508227a7af2d80864a1c717ac179e5',
                    EngineerKey: '05508227a7af2d80864a1c717ac179e5',
                    CarrierFreeDoorKey:'05508227a7af2d80864a1c717ac179e5',
                    CloseAfter: 5
                }
            ]";
        /// <summary>
        /// The same lock as ContainsDelivery, differing only in state AvailableForDynamic.
        /// </summary>
        public static readonly string AvailableForDynamic = @"[
                {
                    LockId: 2365,
                    MasterDoorKey: '05508227a7af2d80864a1c717ac179e5',
                    Size: 'Small',
                    DynamicLockerState: 'AvailableForDynamic',
                    EncryptionKey: '05508227a7af2d80864a1c717ac179e5',
                    EngineerKey: '05508227a7af2d80864a1c717ac179e5',
                    CarrierFreeDoorKey:'05508227a7af2d80864a1c717ac179e5',
                    CloseAfter: 5
                }
            ]";


    }
}
