using System;
using System.Linq;
using System.Threading.Tasks;
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockSDK.SeldavanUtils;
using EvdaFen.Enums;
using EvdaFen.Konnect.Testing;
using EvdaFen.Konnect.Testing.Locks;
using EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations;
using Simulator;
using Xunit;

namespace EvdaFen.Tests.Libraries
{
    /// <summary>
    /// A dynamic open operation run through AppLockModel on a lock the discovery service found
    /// in the simulator, and the door closing reported back through the model.
    /// </summary>
    public class LockAccessTests
    {
        private const string Key = "05508227a7af2d80864a1c717ac179e5";

        /// <summary>
        /// CompanyCode 'ABC', CollectionCode '123456' and LockId 8 must match the hash built below.
        /// CloseAfter: 1 makes the simulated door close by itself, which is what raises Closed.
        /// </summary>
        private static readonly string DeliveryLock = $@"[
            {{ LockId: 8, MasterDoorKey: '{Key}', Size: 'Large', DynamicLockerState: 'ContainsDelivery', EncryptionKey: '{Key}',
               CompanyCode: 'ABC', CollectionCode: '123456', FieldCompanyFreeDoorKey: '{Key}', CloseAfter: 1 }} ]";

        [Fact]
        public async Task CollectionCode_OpensTheDoorAndMarksTheCodeIssued()
        {
            var adapter = new TestBleAdapterHelper(null).SetConfig(3, DeliveryLock);
            var discovery = new AppLockDiscoveryService(new LibraryResolver(adapter), null, new TestLogger(), new LibraryDevice(), null);
            var hash = OneTimeAccessEncryption.GenerateHash(new OneTimeAccessHashParams("ABC", "123456", 8));
            var appLock = await discovery.FindAppLock(8, 3);
            var opened = 0;
            // TrySetResult keeps a second Closed event from throwing.
            var closed = new TaskCompletionSource<AppLockClosedEventArgs>();
            appLock.Opened += (sender, e) => opened++;
            appLock.Closed += (sender, e) => closed.TrySetResult(e);

            await appLock.Execute(new CollectionCodeOperation(hash));
            // Read straight after the open, before the automatic close changes the state.
            var stateAfterOpen = appLock.State;

            var simulated = (TestEleLock2)adapter.Locks.Single();
            Assert.Equal(AppLockState.Open, stateAfterOpen);
            Assert.Equal(1, opened);
            Assert.Equal(DynamicLockerState.RandomCodeIssued, new DynamicCustomData(new[] { simulated.LockCustomData }).DynamicState);
            // WaitAsync throws TimeoutException if the door has not closed within 15 s.
            Assert.Equal(8, (await closed.Task.WaitAsync(TimeSpan.FromSeconds(15))).LockId);
            Assert.Equal(AppLockState.Closed, appLock.State);
            Assert.False(simulated.IsLockOpen);
        }
    }
}
