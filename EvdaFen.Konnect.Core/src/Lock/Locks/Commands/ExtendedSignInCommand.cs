/*
 * Builds the extended sign-in packet for a lock and interprets the lock's reply to it. Build packs
 * a fixed header (user id, hash key, current time) and then the optional fields the request and
 * lock call for: an open-door status request, a correlation id, a secondary-key grace period and
 * mode, a single custom-data byte, the MLock door index and a lock-session timeout. Each optional
 * field sets one flag bit and grows the size byte. Handle either dispatches to the follow-up
 * command for the requested operation or, on failure, retries through GetRandomNumberCommand,
 * first with the same key and then with the request's NewKey. That retry path relies on Build
 * having incremented SignInAttempts.
 */
using System;
using System.Linq;

using EvdaFen.Konnect.Core.Common;
using EvdaFen.Konnect.Core.Lock.Locks;
using EvdaFen.Konnect.Core.Lock.Locks.Capabilities;
using EvdaFen.Konnect.Core.Lock.Locks.Commands.MLockCommands;
using EvdaFen.Konnect.Core.Lock.Operations;
using EvdaFen.Konnect.Core.Lock.Operations.MLockOperations;
using EvdaFen.Konnect.Core.Logging;

namespace EvdaFen.Konnect.Core.Lock.Locks.Commands
{
	public class ExtendedSignInCommand : ILockCommand
	{
		private ILog logger;
		private LockOperationRequest request;
		private global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock;
		private static readonly string TAG = typeof(ExtendedSignInCommand).Name;

		public ExtendedSignInCommand(ILog logger, LockOperationRequest request, global::EvdaFen.Konnect.Core.Lock.Locks.Lock @lock)
		{
			this.logger = logger;
			this.request = request;
			this.@lock = @lock;
		}

		public BleCommand Build()
		{
			logger.Debug(TAG, "Extended Sign in");

			var mlock = @lock as MLockDoor;
			var openRequest = request as LockOpenRequest;
			var openLock = request.LockOperation == LockOperation.Open;

			// Null when the request carries no custom data; otherwise GetData receives the lock's
			// current custom data, and only a one-byte result is sent inside the sign-in packet
			// below.
			var customData = request.CustomData?.GetData(@lock.LockInfo.CustomData);
			// True when a grace period is supplied and the mode is anything but Activate; the
			// grace seconds and mode then travel in this packet instead of in a separate modify
			// command.
			var unifiedModifySecondaryKeyCommand = request.SecondaryKeyGracePeriod.HasValue && request.SecondaryKeyModificationMode != ModifySecondaryKeyMode.Activate;

			// Counted before sending so Handle can tell the first sign-in (1) from the retry (2);
			// each Build, including those triggered by GetRandomNumberCommand, adds one.
			@lock.Result.SignInAttempts++;
			var userIdBytes = LockUtils.GetBytes(request.UserId);
			var hashBytes = @lock.CreateHashKey();
			// Whole seconds since the Unix epoch in UTC, with the fraction dropped by Math.Floor.
			var timeSpan = (DateTime.UtcNow - new DateTime(1970, 1, 1));
			var currentTimeInSeconds = Convert.ToInt32(Math.Floor(timeSpan.TotalSeconds));
			var timeBytes = LockUtils.GetBytes((currentTimeInSeconds));

			// requestSize is the value sent in the second byte, and each optional field below adds
			// its own byte count; for example, opening a plain lock with a correlation id gives 27
			// + 1 + 4 = 32.
			int requestSize = 27; // start with min plus 1 for new size
			byte flags = Consts.EXTENDED_SIGNIN_FLAG_SETTIME;
			ushort? lockSessionTimeout = null;

			// The timeout is kept only when the request asks for one and the lock lists
			// LockSession; its seconds are cast to ushort, and it is sent only when the operation
			// is also Open.
			if (openRequest != null)
			{
				if (openRequest.LockSessionTimeout.HasValue &&
				    @lock.LockInfo.LockCapabilities.Contains(LockCapabilities.LockSession))
				{
					lockSessionTimeout = (ushort)openRequest.LockSessionTimeout.Value.TotalSeconds;
				}
			}

			// Opening adds one byte for the status request and, with a session timeout, two more;
			// the timeout bytes are appended last in the payload although they are counted here.
			if (openLock)
			{
				logger.Debug(TAG, "AND Open Door");
				requestSize++;
				flags |= Consts.EXTENDED_SIGNIN_FLAG_OPENDOOR;
				if (lockSessionTimeout.HasValue)
				{
					logger.Debug(TAG, $"  WITH Lock Session Timeout: {lockSessionTimeout.Value} seconds.");
					flags |= Consts.EXTENDED_SIGNIN_FLAG_LOCKSESSION_TIMEOUT;
					requestSize += 2;
				}
			}

			if (openRequest != null)
			{
				if (openRequest.CorrelationIdInt.HasValue)
				{
					logger.Debug(TAG, $"  WITH correlation id: {openRequest.CorrelationIdInt}");
					flags |= Consts.EXTENDED_SIGNIN_FLAG_SETCORRELATIONID;
					requestSize += 4;
				}
			}

			if (unifiedModifySecondaryKeyCommand)
			{
				logger.Debug(TAG, $"AND Modify Secondary Key in {request.SecondaryKeyGracePeriod.Value.TotalSeconds} seconds");
				requestSize += 5; // grace + mode
				flags |= Consts.EXTENDED_SIGNIN_FLAG_REMOVESECONDARYKEY;
			}

			// Only a single custom-data byte fits this packet, and larger data is sent later by
			// SetCustomDataCommand; the XOR runs only when FLAG_LOCK_OPEN is set, so it clears
			// that bit and never sets it.
			if (customData != null && customData.Length == 1)
			{
				if ((customData[0] & Consts.FLAG_LOCK_OPEN) == Consts.FLAG_LOCK_OPEN)
				{
					customData[0] ^= Consts.FLAG_LOCK_OPEN;
				}
				logger.Debug(TAG, "AND Custom Data: " + customData.ToCsv());
				requestSize++;
				flags |= Consts.EXTENDED_SIGNIN_FLAG_SETCUSTOMDATA;
			}

			if (mlock != null)
			{
				logger.Debug(TAG, $"AND MLock door: {mlock.LockIndex}");
				requestSize++;
				flags |= Consts.EXTENDED_SIGNIN_FLAG_MLOCKDOORINDEX;
			}

			// The header comes first, then the optional fields in a fixed order: status request,
			// correlation id, grace seconds and mode, custom byte, door index, session timeout;
			// the sizes counted above must match what is appended here.
			var builder = ByteArrayBuilder
				.Create()
				.Append(Consts.LOCK_COMMAND_SIGNINEXTENDED)
				.Append(requestSize)
				.Append(flags)
				.Append(userIdBytes)
				.Append(hashBytes)
				.Append(timeBytes);

			// Asks for door status (1) on MLocks and on locks without the battery voltage
			// capability, and for door plus battery (2) otherwise.
			if (openLock)
			{
				var lockStatusRequest = 1; //door
				if (!@lock.LockInfo.IsMLock)
				    lockStatusRequest = @lock.LockInfo.LockCapabilities.Contains(LockCapabilities.BatteryLevelVoltageAvailable) ? 2 : 1; //door and battery
				builder.Append(lockStatusRequest);
			}

			if (openRequest != null)
			{
				if (openRequest.CorrelationIdInt.HasValue)
				{
					builder.AppendInt(openRequest.CorrelationIdInt.Value);
				}
			}

			if (unifiedModifySecondaryKeyCommand)
			{
				builder.Append(LockUtils.GetBytes(Convert.ToInt32(request.SecondaryKeyGracePeriod.Value.TotalSeconds)));
				builder.Append((int)request.SecondaryKeyModificationMode);
			}

			if (customData != null && customData.Length == 1)
			{
				builder.Append(customData[0]);
			}

			if (mlock != null)
			{
				builder.Append(mlock.LockIndex);
			}

			if (openLock && lockSessionTimeout.HasValue)
			{
				builder.AppendInt(lockSessionTimeout.Value);
			}


			return new BleCommand
			{
				Description = "Extended Sign-in",
				LockStep = LockStep.SignIn,
				ServiceUuid = "00060000-f8ce-11e4-abf4-0002a5d5c51b",
				CharacteristicUuid = "00060001-f8ce-11e4-abf4-0002a5d5c51b",
				NotificationTimeoutDelay = @lock.Strategy.SignInNotificationResponseTimeout,
				Data = builder.ToArray()
			};
		}

		/// <summary>
		/// The return value tells the caller whether this reply belonged to sign-in; during a
		/// firmware update it is always false, whatever the reply.
		/// </summary>
		public bool Handle(byte[] data)
		{
			if (request.LockOperation == LockOperation.UpdateFirmware)
				return false;

			var commandIndex = data[0];

			var handled = false;
			var openRequest = request as LockOpenRequest;
			BleCommand commandToSend = null;
			if (commandIndex == Consts.LOCK_RESULT_SIGNIN_OK)
			{
				logger.Debug(TAG, "Sign-in OK");
				handled = true;
				// On MLocks the bytes after the result code are the current door's custom data;
				// they are stored before the switch so that MLockGetCustomData for the current
				// door can return them.
				if (@lock.LockInfo.IsMLock && data.Length > 1)
				{
					var customData = data.Skip(1).ToArray();
					logger.Debug(TAG, "MLock Custom Data: " + customData.ToCsv());
					var lockInfoMLock  = @lock.LockInfo as LockInfoMLock;
					lockInfoMLock.SetCustomData(customData);
				}

				// Reaching OK while on the previous key means the key change already happened, so
				// the open result records AlreadyChanged.
				if (@lock.UsingPrevKey)
				{
					@lock.LockOpenResult.LockKeyChangeResult = LockKeyChangeResult.AlreadyChanged;
				}

				switch (request.LockOperation)
				{
					case LockOperation.Open:
						logger.Debug(TAG, "Expecting UnlockedExtendedCommand Response from lock....");
						// For Open nothing is sent here unless the lock holds more than one custom
						// byte and the request has more than one; the single-byte case already
						// went inside the sign-in packet.
						if (@lock.LockInfo.CustomDataMax > 1)
						{
							if (request.CustomData?.Length > 1)
							    commandToSend = new SetCustomDataCommand(logger, request, @lock).Build();
						}
						break;
					case LockOperation.ChangeBleAdvertisingRate:
						commandToSend = new SetBleAdvertisingRateCommand(logger, request, @lock).Build();
						break;
					case LockOperation.SetBatteryAdvertisingUnit:
						commandToSend = new SetBatteryAdvertisingUnitCommand(logger, request, @lock).Build();
						break;
					case LockOperation.UpdateCustomData:
						// A one-byte value was already carried in the sign-in packet, so the
						// operation completes here without another command.
						if (request.CustomData?.GetData(@lock.LockInfo.CustomData).Length == 1)
						{
							logger.Debug(TAG, "Custom Data Changed");
							@lock.LockOperationCompleted();
							@lock.Result.Success();
							@lock.OnLockOperationResult(@lock.Result);
						}
						else
						{
							commandToSend = new SetCustomDataCommand(logger, request, @lock).Build();
						}
						break;
					case LockOperation.AddSecondaryKey:
						commandToSend = new AddSecondaryKeyCommand(logger, request, @lock).Build();
						break;
					case LockOperation.ModifySecondaryKey:
						commandToSend = new ModifySecondaryKeyCommand(logger, request, @lock).Build();
						break;
					case LockOperation.SetLockSessionDefaultTimeout:
						commandToSend = new SetLockSessionDefaultTimeoutCommand(logger, request, @lock).Build();
						break;
					case LockOperation.MLockGetCustomData:
						var mLockGetCustomDataRequest = request as MLockGetCustomDataRequest;
						var mLockGetCustomDataResponse = mLockGetCustomDataRequest.Result as MLockGetCustomDataResponse;
						// A separate fetch is needed only when there is no LockId and the type is
						// not CurrentDoor; otherwise the data stored from this reply is returned
						// at once.
						if (!request.LockId.HasValue && mLockGetCustomDataRequest.MLockGetCustomDataType != MLockGetCustomDataType.CurrentDoor)
						{
							commandToSend = new MLockGetCustomDataCommand(logger, request, @lock).Build();
						}
						else
						{
							mLockGetCustomDataResponse.CustomData = @lock.LockInfo.CustomData;
							@lock.Result.Success();
							logger.Debug(TAG, "Finished Retrieving MLock Custom Data for current door");					
							@lock.OnLockOperationResult(@lock.Result, true);
						}
						break; 
					case LockOperation.MLockExtenderCommand:
						commandToSend = new MLockExtenderCommand(logger, request, @lock).Build();
						break;
					case LockOperation.MLockOpenServiceDoor:
						commandToSend = new MLockOpenServiceDoorCommand(logger, request, @lock).Build();
						break;
					case LockOperation.MLockHubFirmwareUpdate:
						commandToSend = new MLockHubFirmwareUpdateCommand(logger, request, @lock).Build();
						break;
					case LockOperation.MLockSetMode:
						commandToSend = new MLockSetModeCommand(logger, request, @lock).Build();
						break;
					case LockOperation.MLockSetDebugging:
						commandToSend = new MLockSetDebuggingCommand(logger, request, @lock).Build();
						break;
					case LockOperation.MLockSetLockerCount:
						commandToSend = new MLockSetLockerCountCommand(logger, request, @lock).Build();
						break;
					case LockOperation.MLockQReaderCommand:
						var mlockForQReader = @lock as MLock;
						// Any earlier QReader command is removed so that the lock's command list
						// holds only this new instance.
						mlockForQReader.lockCommands.RemoveAll(x => x is MLockQReaderCommand);
						var mLockQReaderCommand = new MLockQReaderCommand(logger, request, @lock);
						mlockForQReader.lockCommands.Add(mLockQReaderCommand);
						commandToSend = mLockQReaderCommand.Build();
						break;
					case LockOperation.MLockGetConfiguration:
						commandToSend = new MLockGetConfigurationCommand(logger, request, @lock).Build();
						break;
					case LockOperation.MLockAssignNode:
						commandToSend = new MLockAssignNodeCommand(logger, request, @lock).Build();
						break;
					case LockOperation.MLockUnAssignNode:
						commandToSend = new MLockUnAssignNodeCommand(logger, request, @lock).Build();
						break;
					case LockOperation.MLockPingNode:
						commandToSend = new MLockPingNodeCommand(logger, request, @lock).Build();
						break;
				    case LockOperation.Reboot:
				        commandToSend = new RebootLockCommand(logger, request, @lock).Build();
				        break;
				}
			}
			else if (commandIndex == Consts.LOCK_RESULT_SIGNIN_FAIL && @lock.Result.SignInAttempts == 1)
			{
				logger.Debug(TAG, "Sign in failed - trying new random number");
				commandToSend = new GetRandomNumberCommand(logger, request, @lock).Build();
			    handled = true;
			}
			else if (commandIndex == Consts.LOCK_RESULT_SIGNIN_FAIL && @lock.Result.SignInAttempts == 2)
			{
				if (!@lock.UsingPrevKey)
				{
					if (!string.IsNullOrWhiteSpace(openRequest?.NewKey))
					{
						logger.Debug(TAG, "Sign in failed - trying previous key");
						@lock.LockKey = openRequest.NewKey;
						@lock.UsingPrevKey = true;
						openRequest.NewKey = null;
						openRequest.NewKeyEncrypted = null;
						commandToSend = new GetRandomNumberCommand(logger, request, @lock).Build();
						handled = true;
					}
				}
			}

			// Called on every path, so commandToSend is null whenever no follow-up was chosen, as
			// with Open, operations completed here and unhandled replies.
			@lock.SendCommand(commandToSend);
			return handled;
		}
	}
}
