/*
 * When a lock is opened, requests its log records from the last known log id up to the current
 * one, and reports whatever is in LockLogs once the lock signals that the transfer is complete.
 * Build returns null when there is nothing to fetch, and GetSecondaryLockStatusExtendedCommand
 * treats that null as the cue to monitor the lock for closure instead.
 */
using System;
using System.Linq;

using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
    public class GetLogsCommand : ILockCommand
	{
	    private ILog logger;
	    private LockOperationRequest request;
		private global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock;
	    private static readonly string TAG = typeof(GetLogsCommand).Name;

		public GetLogsCommand(ILog logger, LockOperationRequest request, global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock)
		{
	        this.logger = logger;
	        this.request = request;
			this.@lock = @lock;
		}

	    public BleCommand Build()
	    {
		    // Only Open requests fetch logs; LockLogs is cleared first so the result holds only
		    // this transfer.
		    if (request.LockOperation == LockOperation.Open)
		    {
			    @lock.LockLogs.Clear();
			    var openRequest = request as LockOpenRequest;
			    var commandValue = @lock is PeacockLock
				    ? Consts.LOCK_COMMAND_GET_LOGS
				    : Consts.LOCK_COMMAND_GET_LOGS_TIMED;

			    var lastKnownLogId = openRequest.LastKnownLogId;
			    var currentLogId = @lock.LockOpenResult.CurrentLogId;
			    // A negative id means no known position, and an equal id means there is nothing
			    // new.
			    if (lastKnownLogId < 0 || lastKnownLogId == currentLogId)
			    {
					return null;
			    }

			    // A last known id ahead of the lock's current id is replaced by the latest MAXLOGS
			    // window. With MAXLOGS 50 and current id 120, a last id of 200 gives start 70 and
			    // count 50, while a last id of 100 gives start 100 and count 20.
			    if (lastKnownLogId > currentLogId)
				    lastKnownLogId = currentLogId - @lock.MAXLOGS;

			    if (lastKnownLogId < 0)
				    return null;
					
			    // No single request asks for more than MAXLOGS records.
			    var recordCount = (short)Math.Min(currentLogId - lastKnownLogId, @lock.MAXLOGS);
			    logger.Debug(TAG, $"Get Logs from {lastKnownLogId} to {lastKnownLogId + recordCount}");
			    var builder = ByteArrayBuilder
				    .Create()
				    .Append(commandValue)
				    .Append(LockUtils.GetBytes(lastKnownLogId))
				    .Append(LockUtils.GetBytes(recordCount));

			    return new BleCommand
			    {
				    LockStep = LockStep.GetLogs,
				    Data = builder.ToArray(),
					NotificationTimeoutDelay = @lock.Strategy.LogNotificationResponseTimeout
			    };
		    }
		    return null;
	    }

	    public bool Handle(byte[] data)
	    {
		    var openRequest = request as LockOpenRequest;
		    var handled = false;
		    var commandIndex = data[0];
		    if (commandIndex == Consts.LOCK_RESULT_GET_LOGS_COMPLETE)
		    {
			    if (@lock.LockLogs.Any())
			    {
				    @lock.EventManager?.AddLockLogs(@lock.LockInfo.Id, openRequest.DoorId, @lock.LockLogs?.Select(x => x.rawData).ToArray());
			    }
				@lock.OnLogsRetrieved(@lock.LockInfo.Id, @lock.LockLogs);
			    handled = true;
		    }
		    else if (commandIndex == Consts.LOCK_RESULT_GET_LOGS_ERROR)
		    {
			    logger.Debug(TAG, "Error getting logs");
			    handled = true;
		    }
			// Completion and error both end log retrieval, so either one moves on to monitoring
			// for closure.
			if(handled)
				@lock.MonitorLockForClosure();

		    return handled;
	    }
	}
}
