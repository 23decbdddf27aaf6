using System;
using System.Linq;
using System.Security.Cryptography;
using EvdaFen.AppLockAccess;
using EvdaFen.AppLockAccess.Operations;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Ble;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Locks.Commands;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Testing;
using Xunit;

namespace EvdaFen.Tests.Konnect
{
    /// <summary>
    /// How custom operations are put together and what the extended sign-in sends.
    /// </summary>
    public class LockOperationRuleTests
    {
        /// <summary>
        /// Hex key shared by the builder, the simulated lock's sign-in check and the HMAC
        /// assertion, so all three must use the same value.
        /// </summary>
        private const string Key = "5E647C6D8CAB411E8451C3DD8C764D7B";

        private static LockInfo ElevenLock(byte status)
        {
            // Advert data for an Eleven lock with the status byte at index 3. The ten bytes 1..10
            // are what the extended sign-in hash is computed over, so the HMAC assertion below
            // depends on them.
            var data = new byte[] { 11, 0, 0, status, 80, 90, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 0 };
            return new LockInfo(new DeviceInfo("00:A0:00:00:09:3D", "93D", data, -60));
        }

        [Fact]
        public void DynamicConfigureOperation_RefusesAnOperationThatOpens()
        {
            var lockInfo = ElevenLock(0x02);

            // A dynamic configure operation must not end in an open; building one that does throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => new Configure(withOpen: true).CreateRequest(lockInfo));

            var request = (CustomOperationRequest)new Configure(withOpen: false).CreateRequest(lockInfo);
            Assert.False(request.OpensLock());
            // 2365 is 0x93D, the lock name given to the DeviceInfo.
            Assert.Equal(2365, request.LockOperations.Single().LockId);
        }

        [Fact]
        public void CustomOperationBuilder_PutsCustomDataAndKeyChangeOnTheFirstStepAndOpensLast()
        {
            var customData = new DynamicCustomData { DynamicState = DynamicLockerState.ContainsReturn };

            // The second argument, 7, shows up in the sign-in frame as the four big-endian bytes
            // 0, 0, 0, 7.
            var request = new CustomOperationBuilder(2365, 7, Key)
                .WithCustomData(customData)
                .WithKeyModification(ModifySecondaryKeyMode.Read, TimeSpan.FromHours(1))
                .WithSecondaryKey(1, "00112233445566778899AABBCCDDEEFF")
                .WithDeActivateSecondaryKey()
                .WithOpen()
                .Build();

            // Five builder calls produce only three operations. Custom data, key modification and
            // the new secondary key all travel with the first, AddSecondaryKeyRequest; the
            // deactivation becomes a ModifySecondaryKeyRequest, and the open is always last.
            Assert.Equal(new[] { typeof(AddSecondaryKeyRequest), typeof(ModifySecondaryKeyRequest), typeof(LockOpenRequest) },
                request.LockOperations.Select(x => x.GetType()));
            var first = request.LockOperations[0];
            Assert.Same(customData, first.CustomData);
            Assert.Equal(TimeSpan.FromHours(1), first.SecondaryKeyGracePeriod);
            Assert.Equal(ModifySecondaryKeyMode.Read, first.SecondaryKeyModificationMode);
            // Only the final operation carries IsLastCustomOperation = true.
            Assert.Equal(new[] { false, false, true }, request.LockOperations.Select(x => x.IsLastCustomOperation.Value));
            // WithDeActivateSecondaryKey without a slot targets slot 0.
            Assert.Equal(0, ((ModifySecondaryKeyRequest)request.LockOperations[1]).Slot);

            // Once WithOpen has been called, adding any further step throws, so the open can only
            // be the last operation.
            var openNotFirst = new CustomOperationBuilder(2365, 7, Key).WithActivateSecondaryKey(1).WithOpen();
            Assert.Throws<ArgumentException>(() => openNotFirst.WithActivateSecondaryKey(2));
        }

        [Fact]
        public void ExtendedSignIn_SendsSizeFlagsUserHashAndCustomDataWithoutTheOpenBit()
        {
            var lockInfo = ElevenLock(0x01);
            var eleLock = new EleLock2(new TestLogger(), null, lockInfo, new LibraryDevice(), null, null);
            var request = new CustomOperationBuilder(2365, 7, Key)
                .WithCustomData(new DynamicCustomData { DynamicState = DynamicLockerState.ContainsDelivery, DoorSize = DoorSize.Medium })
                .WithOpen()
                .Build()
                .LockOperations.Single();
            eleLock.Request = request;
            eleLock.Result = new LockOpenResult((LockOpenRequest)request);
            eleLock.LockKey = Key;

            var frame = new ExtendedSignInCommand(new TestLogger(), request, eleLock).Build().Data;

            // Byte 1 is the whole frame length, header included.
            Assert.Equal(0x5F, frame[0]);
            Assert.Equal(frame.Length, frame[1]);
            // set time | open door | correlation id | custom data
            Assert.Equal(0x01 | 0x02 | 0x04 | 0x10, frame[2]);
            Assert.Equal(new byte[] { 0, 0, 0, 7 }, frame.Skip(3).Take(4));
            // The user hash is the first 16 of HMAC-SHA1's 20 bytes, keyed with the hex key's
            // bytes and computed over advert bytes 1..10.
            using (var hmac = new HMACSHA1(LockUtils.GetBytes(Key)))
            {
                Assert.Equal(hmac.ComputeHash(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }).Take(16), frame.Skip(7).Take(16));
            }
            // after the time: status request (door and battery), correlation id, then custom data
            Assert.Equal(2, frame[27]);
            // Offsets used here: 0 command, 1 length, 2 flags, 3-6 id, 7-22 hash, 23-26 time, 27
            // status request, 28-31 correlation id, 32 custom data.
            var customData = frame[32];
            // Bit 0x01 of the custom data stays clear even though the request opens; the open is
            // asked for through flag 0x02 instead.
            Assert.Equal(0, customData & 0x01);
            Assert.Equal(DynamicLockerState.ContainsDelivery, new DynamicCustomData(new[] { customData }).DynamicState);
            Assert.Equal(DoorSize.Medium, new DynamicCustomData(new[] { customData }).DoorSize);
        }

        private class Configure : DynamicConfigureOperation
        {
            private readonly bool withOpen;

            public Configure(bool withOpen)
            {
                this.withOpen = withOpen;
            }

            protected override string Key => LockOperationRuleTests.Key;

            protected override CustomOperationBuilder Build(CustomOperationBuilder builder, LockInfo lockInfo)
            {
                // Starts from the lock's current custom data and changes only the dynamic state.
                builder = builder.WithCustomData(new DynamicCustomData(lockInfo.CustomData) { DynamicState = DynamicLockerState.AvailableForDynamic })
                                 .WithActivateSecondaryKey();
                // withOpen lets one subclass exercise both the refused and the accepted shape.
                return withOpen ? builder.WithOpen() : builder;
            }
        }
    }
}
