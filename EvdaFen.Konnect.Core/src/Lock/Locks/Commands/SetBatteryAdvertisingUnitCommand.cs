/*
 * Sets whether the lock advertises its battery level as a percentage or in another unit, and
 * reports success when the lock confirms the change. Only the success code is handled; any other
 * reply returns false and leaves the result untouched.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
	public class SetBatteryAdvertisingUnitCommand : ILockCommand
    {
        private ILog logger;
        private LockOperationRequest request;
        private global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock;

        private static readonly string TAG = typeof(SetBatteryAdvertisingUnitCommand).Name;

        public SetBatteryAdvertisingUnitCommand(ILog logger, LockOperationRequest request, global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock)
        {
            this.logger = logger;
            this.request = request;
            this.@lock = @lock;
        }

		public BleCommand Build()
	    {
		    var batteryUnitRequest = request as SetBatteryAdvertisingUnitRequest;
		    logger.Debug(TAG, $"Set battery advertising unit to {batteryUnitRequest.BatteryAdvertisingUnit}");
		    var builder = ByteArrayBuilder
				.Create()
			    .Append(Consts.LOCK_COMMAND_SET_BATTERYUNIT_ADVERTISING)
			    .Append(batteryUnitRequest.BatteryAdvertisingUnit == BatteryAdvertisingUnit.Percentage ? 0 : 1);

		    return new BleCommand
		    {
			    LockStep = LockStep.SetBatteryAdvertisingUnit,
			    Data = builder.ToArray()
		    };
	    }

	    public bool Handle(byte[] data)
	    {
		    var commandIndex = data[0];
		    var handled = false;

		    if(commandIndex == Consts.LOCK_RESULT_SET_BATTERYUNIT_ADVERTISING)
		    {
				logger.Debug(TAG, "Advertising Battery Unit Changed");
				handled = true;
				@lock.Result.Success();
				// The operation ends the session, so the link is dropped before the result is
				// reported.
				@lock.OnLockOperationResult(@lock.Result, true);
			}
		    return handled;
	    }
	}
}
