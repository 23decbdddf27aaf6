/*
 * Uploads the locker states recorded on the device to a configured endpoint and announces the
 * outcome. Run moves the work onto a background task and checks for cancellation once, before the
 * sync starts. PerformDoorStatusSynchronisation then reads every stored state, maps it, serialises
 * it and passes the JSON to SendData. Local records are deleted only after a successful post, so a
 * failed send leaves them for a later run. The result is always published as a message named after
 * SyncLockerStateCompletedResult, including when there was nothing to send.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Core.Mapping;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Features.LockerDoors.LockerStateRecording;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Common.Core;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Tasks.SyncLockerState
{
	public class SyncLockerStateTaskRunner : ITaskRunner
	{
		private readonly ILogger _logger;
		private readonly IDataTransmissionService _dataTransmissionService;
		private readonly IAppConfiguration _appConfiguration;
		private readonly IMessagingCenter _messagingCenter;
		private readonly ILockerStateStore _lockerStateStore;
		private readonly IMainThreadService _mainThreadService;

		private static string ClassName => "[SyncLockerStateTaskRunner]";
		
		public SyncLockerStateTaskRunner(ILogger logger, 
			IDataTransmissionService dataTransmissionService, 
			IAppConfiguration appConfiguration,
			IMessagingCenter messagingCenter,
			ILockerStateStore lockerStateStore,
			IMainThreadService mainThreadService)
		{
			_logger = logger;
			_dataTransmissionService = dataTransmissionService;
			_appConfiguration = appConfiguration;
			_messagingCenter = messagingCenter;
			_lockerStateStore = lockerStateStore;
			_mainThreadService = mainThreadService;
		}

		public async Task Run(CancellationToken token)
		{
			var methodId = ClassName + ".[Run]";

			// Passing the token to Task.Run means a token that is already cancelled stops the work
			// before it begins.
			await Task.Run(async () => 
			{
                _logger.LogDebug($"Syncronising Locker State");

                token.ThrowIfCancellationRequested();
		
				var result = 
					await PerformDoorStatusSynchronisation();

                _logger.LogDebug($"{methodId} Sending SyncLockerStateCompletedResult ({result.Guid}) message to be handled...");
				// Subscribers are keyed by the message name, so they must subscribe with the same
				// string to receive the result.
				_mainThreadService.RunOnMainThread(() => _messagingCenter.Send(result, nameof(SyncLockerStateCompletedResult)));
			}, token);
		}

		private async Task<SyncLockerStateCompletedResult> PerformDoorStatusSynchronisation()
		{
			var doorStatusesToSubmit = _lockerStateStore.GetAllLockerStateData();

			// A null or empty store counts as success and skips the network call entirely.
			if (doorStatusesToSubmit == null || doorStatusesToSubmit.Count == 0)
			{
				_logger.LogDebug("No locker states recorded - no synching to be carried out");
				return new SyncLockerStateCompletedResult() {Success = true};
			}

			var mappedDoorStatuses = Mapper.Map(doorStatusesToSubmit); 

			_logger.LogDebug($"Number of locker states to sync : {mappedDoorStatuses.Count}");

			var serializedStatuses = mappedDoorStatuses.ToJsonStringWithAutoTypeNameHandling();

			var sendResult = await SendData(serializedStatuses);

			if (sendResult.Success)
			{
				_logger.LogDebug("Removing door status data from device");
				// The same list that was read earlier is passed in, so only the records actually
				// submitted are targeted for deletion.
				_lockerStateStore.DeleteLockerStateData(doorStatusesToSubmit);
			}
			else
			{
				_logger.LogError("Error sending Locker States");
			}

			return sendResult;
		}

		private async Task<SyncLockerStateCompletedResult> SendData(string dataStream)
		{
			_logger.LogDebug($"SyncDoorStatusTaskRunner:SendData");
			_logger.LogVerbose($"Data stream: [{dataStream}]");

			var instance = new PreSerialisedSubmitDataInstance
			{
				Endpoint = _appConfiguration.SeldavanLockerStatesUrl().AsUri(),
				Instance = dataStream
			};

			_logger.LogDebug($"Transmitting: [{instance}]");

			var response = await _dataTransmissionService.PostData(instance);

			// A null response from the transmission service is treated as a failed post.
			if (response == null)
			{
				_logger.LogError("Door Status could not be posted");
				return new SyncLockerStateCompletedResult { Success = false };
			}

			var successfullyPosted = false;

			// Any non-success status code is a failure, and every other response counts as posted.
			if (response != null &&
			    !response.IsSuccessStatusCode)
			{
				_logger.LogError($"Error returned when posting Door Status:\n{response.StatusCode} : {response.ReasonPhrase}");
			}
			else
			{
				successfullyPosted = true;
			}

			return new SyncLockerStateCompletedResult { Success = successfullyPosted };
		}
	}
}
