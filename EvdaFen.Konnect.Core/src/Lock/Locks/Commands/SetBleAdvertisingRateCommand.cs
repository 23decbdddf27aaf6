/*
 * Changes the lock's BLE advertising interval and reports the lock's complete or failed reply as
 * the operation result. An interval outside the allowed range is rejected before any packet is
 * built.
 */
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
	public class SetBleAdvertisingRateCommand : ILockCommand
	{
		private ILog logger;
		private LockOperationRequest request;
		private global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock;

		private static readonly string TAG = typeof(SetBleAdvertisingRateCommand).Name;

		public SetBleAdvertisingRateCommand(ILog logger, LockOperationRequest request, global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock)
		{
			this.logger = logger;
			this.request = request;
			this.@lock = @lock;
		}

		public BleCommand Build()
		{
			var bleRateRequest = request as UpdateBleAdvertisingRateRequest;
			// 50ms minimum / 1500ms maximum
			if(bleRateRequest.Rate < 50 || bleRateRequest.Rate > 1500)
			{
				logger.Error(TAG, $"Invalid interval, {bleRateRequest.Rate} expected to be between 50 and 1500");
				return null;
			}

			logger.Debug(TAG, $"Change BLE advertising interval to {bleRateRequest.Rate}");
			var builder = ByteArrayBuilder
				.Create()
				.Append(Consts.LOCK_COMMAND_SET_BLE_ADVERTISING)
				.Append(LockUtils.GetBytes(bleRateRequest.Rate));

			return new BleCommand
			{
				LockStep = LockStep.SetBleAdvertisingRate,
				Data = builder.ToArray()
			};
		}

		public bool Handle(byte[] data)
		{
			var commandIndex = data[0];
			var handled = false;

			if(commandIndex == Consts.LOCK_RESULT_SET_BLE_ADVERTISING_COMPLETE)
			{
				logger.Debug(TAG, "BLE Advertising Rate Changed");
				handled = true;
				@lock.Result.Success();
				// The link is dropped on success and on failure alike, before the result is
				// reported, so a request started on the result is not cut off.
				@lock.OnLockOperationResult(@lock.Result, true);
			}
			else if(commandIndex == Consts.LOCK_RESULT_SET_BLE_ADVERTISING_FAILED)
			{
				logger.Debug(TAG, "BLE Advertising Rate Failed");
				handled = true;
				@lock.Result.Failed("BLE Advertising Rate Failed");
				@lock.OnLockOperationResult(@lock.Result, true);
			}
			return handled;
		}
	}
}
