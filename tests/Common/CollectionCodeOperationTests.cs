using System.Linq;
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockSDK.SeldavanUtils;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.SelfServe.App.Common.AppLockAccess.OpenOperations;
using EvdaFen.SelfServe.Common.Services;
using Xunit;

namespace EvdaFen.Tests.Common
{
    /// <summary>
    /// Collection with a collection code: the operation for a lock holding a delivery marks
    /// the code as issued, activates the secondary keys and opens the door, all signed with the
    /// one-time hash of that lock.
    /// </summary>
    public class CollectionCodeOperationTests
    {
        [Fact]
        public void CollectionCode_BuildsTheCustomOperationThatOpensTheDeliveryLock()
        {
            var advertised = new DynamicCustomData { DynamicState = DynamicLockerState.ContainsDelivery, DoorSize = DoorSize.Large };
            var data = new byte[] { 11, 0, 0, advertised.GetData()[0], 80, 90, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 0 };
            var lockInfo = new LockInfo(new DeviceInfo("00:A0:00:00:09:3D", "93D", data, -60));
            var hash = new OtaEncryptionService().GenerateHash(new OneTimeAccessHashParams("ABC", "24123456", lockInfo.Id));

            var request = (CustomOperationRequest)new CollectionCodeOperation(hash).CreateRequest(lockInfo);

            Assert.Equal(2365, request.LockId);
            Assert.Equal(new[] { typeof(ModifySecondaryKeyRequest), typeof(LockOpenRequest) }, request.LockOperations.Select(x => x.GetType()));
            Assert.All(request.LockOperations, x => Assert.Equal(hash, x.Key));
            var activate = (ModifySecondaryKeyRequest)request.LockOperations[0];
            Assert.Equal(ModifySecondaryKeyMode.Activate, activate.Mode);
            var customData = (DynamicCustomData)activate.CustomData;
            Assert.Equal(DynamicLockerState.RandomCodeIssued, customData.DynamicState);
            Assert.Equal(DoorSize.Large, customData.DoorSize);
        }
    }
}
