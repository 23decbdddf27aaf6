/*
 * Requests the status of each secondary lock and gathers one reply per door into a single result.
 * Each reply is recorded and passed to the event manager. When the door index in a reply equals
 * the total door count, the gathered result is reported and log retrieval starts, or closure
 * monitoring starts if there are no logs to fetch.
 */
using System.Linq;
using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
	public class GetSecondaryLockStatusExtendedCommand : ILockCommand
	{
		private ILog logger;
		private LockOperationRequest request;
		private global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock;
		/// <summary>
		/// Created once per command and filled across replies, so the same instance must handle
		/// every door's reply.
		/// </summary>
		private SecondaryLockStatusResult secondaryLockStatusResult;

		private static readonly string TAG = typeof(GetSecondaryLockStatusExtendedCommand).Name;

		public GetSecondaryLockStatusExtendedCommand(ILog logger, LockOperationRequest request, global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock)
		{
			this.logger = logger;
			this.request = request;
			this.@lock = @lock;
			secondaryLockStatusResult = new SecondaryLockStatusResult { Id = @lock.LockInfo.Id };
		}

		public BleCommand Build()
		{
			var builder = ByteArrayBuilder.Create()
				.Append(Consts.LOCK_COMMAND_GETSECONDARY_LOCKSTATUS_EXTENDED);
			// The extra 1 asks for battery data when the lock reports battery voltage; Handle
			// parses with the same capability check so that both layouts agree.
			if (@lock.LockInfo.LockCapabilities.Contains(LockCapabilities.BatteryLevelVoltageAvailable))
				builder.Append(1);

			return new BleCommand()
			{
				LockStep = LockStep.GetSecondaryLockStatus,
				Data = builder.Build(),
				NotificationTimeoutDelay = @lock.Strategy.LogNotificationResponseTimeout,
			};
		}

		public bool Handle(byte[] data)
		{
			var handled = false;
			if (data[0] == Consts.LOCK_RESULT_GETSECONDARY_LOCKSTATUS_EXTENDED)
			{
				var openRequest = request as LockOpenRequest;
				// Byte 1 is the total door count and byte 2 is the index of the door in this
				// reply.
				var totalDoors = data[1];
				var doorIndex = data[2];

				var batteryStatus = @lock.LockInfo.LockCapabilities.Contains(LockCapabilities.BatteryLevelVoltageAvailable);
				logger.Debug(TAG, $"Secondary Lock Status: {doorIndex}/{totalDoors}");

				var lockStatus = new SecondaryLockStatus(data, batteryStatus);
				secondaryLockStatusResult.SecondaryLockStatuses.Add(lockStatus);
				@lock.EventManager?.AddSecondaryLockStatus(
					@lock.LockInfo.Id,
					lockStatus.LockId,
					openRequest.DoorId,
					lockStatus.BatteryLevels,
					lockStatus.FirmwareVersion.ToString(),
					@lock.LockOpenResult.TotalTime
				);

				// The reply whose index equals the total completes the set; with 3 doors that is
				// the reply with index 3, and earlier replies are only recorded.
				if (totalDoors == doorIndex)
				{
					logger.Debug(TAG, "Secondary Lock Status Completed.");
					@lock.OnSecondaryLockStatus(secondaryLockStatusResult);
					var getLogsCommand = new GetLogsCommand(logger, request, @lock).Build();
					if (getLogsCommand != null)
					{
						@lock.SendCommand(getLogsCommand);
					}
					else
					{
						@lock.MonitorLockForClosure();
					}
				}
				handled = true;
			}
			return handled;
		}
	}
}
