/*
 * Drives a confirmation page that sends a CommonSubmitDataInstance to the server once the user
 * confirms, and exposes the outcome as bindable flags and a status message. Init receives the
 * instance and opens the page for confirmation. ConfirmCommand runs DoPost, which checks
 * authentication, resets the flags, sends the data with up to three tries, and passes the result
 * to the success or failure handler. Both handlers call OnCompletionOfProcessing first and then
 * set their own flags, so the order of these steps decides the final state. Cancel and OK only
 * navigate back.
 */
using EvdaFen.SelfServe.App.Common.Core;
using Polly;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Services;
using Xamarin.CommunityToolkit.ObjectModel;
using System.Windows.Input;
using EvdaFen.SelfServe.App.Security;
using EvdaFen.SelfServe.App.ViewModels;

namespace EvdaFen.SelfServe.App.Features.Confirmation
{
    public class ConfirmationViewModel : SecureViewModelBase
    {
        private readonly IDataTransmissionService _dataTransmission;
        private readonly IAuthenticationService _authenticationService;

        private ICommand _confirmCommand;
        public ICommand ConfirmCommand
        {
            get => _confirmCommand;
            set { SetProperty(ref _confirmCommand, value); }
        }

        private ICommand _okCommand;
        public ICommand OkCommand
        {
            get => _okCommand;
            set { SetProperty(ref _okCommand, value); }
        }

        private CommonSubmitDataInstance _submitDataInstance;
        public CommonSubmitDataInstance SubmitDataInstance
        {
            get => _submitDataInstance;
            set { SetProperty(ref _submitDataInstance, value); }
        }

        private bool _noSignal;
        public bool NoSignal
        {
            get => _noSignal;
            set { SetProperty(ref _noSignal, value); }
        }

        private bool _enableButtons;
        public bool EnableButtons
        {
            get => _enableButtons;
            set { SetProperty(ref _enableButtons, value); }
        }

        private bool _displayFailureMessage;
        public bool DisplayFailureMessage
        {
            get => _displayFailureMessage;
            set { SetProperty(ref _displayFailureMessage, value); }
        }

        private bool _isProcessing;
        public bool IsProcessing
        {
            get => _isProcessing;
            set { SetProperty(ref _isProcessing, value); }
        }

        private bool _userHasNotConfirmed;
        public bool UserHasNotConfirmed
        {
            get => _userHasNotConfirmed;
            set { SetProperty(ref _userHasNotConfirmed, value); }
        }

        private bool _processComplete;
        public bool ProcessComplete
        {
            get => _processComplete;
            set { SetProperty(ref _processComplete, value); }
        }

        private bool _processSuccessful;
        public bool ProcessSuccessful
        {
            get => _processSuccessful;
            set { SetProperty(ref _processSuccessful, value); }
        }

        private bool _processFailed;
        public bool ProcessFailed
        {
            get => _processFailed;
            set { SetProperty(ref _processFailed, value); }
        }

        private string _statusMessage;
        public string StatusMessage
        {
            get => _statusMessage;
            set { SetProperty(ref _statusMessage, value); }
        }

        // Constructor
        public ConfirmationViewModel(IDataTransmissionService dataTransmission, IAuthenticationService authenticationService, INavigationService navigationService)
        {
            _dataTransmission = dataTransmission;
            _authenticationService = authenticationService;

            // AsyncCommand wraps DoPost, and DoPost returns true on every path, whether the send
            // succeeds or fails.
            ConfirmCommand = new AsyncCommand(DoPost);
            // Cancel goes back one page. OK goes back to the root page.
            CancelCommand = CommandFactory.Create(async () => await navigationService.PopAsync());
            OkCommand = CommandFactory.Create(async () => await navigationService.PopToRootAsync());
        }

        // Overrides
        public override void Init(object initData)
        {
            base.Init(initData);

            // The cast with as does not throw when initData is some other type. It leaves
            // SubmitDataInstance null instead.
            SubmitDataInstance = initData as CommonSubmitDataInstance;

            UserHasNotConfirmed = true;
            EnableButtons = true;
        }

        // Methods
        private async Task<bool> DoPost()
        {
            try
            {
                int attempt = 1;

                // This call is awaited before any flags change. If it throws, PrepViewForPosting
                // is skipped and the catch below reports the generic processing error.
                await _authenticationService.GetAuthenticatedState();

                PrepViewForPosting();

                HttpResponseMessage resp = null;

                // Only a WebException triggers a retry. The policy allows two retries after the
                // first try, so three attempts in all. The delay is 2^retryAttempt seconds: 2s
                // before attempt 2 and 4s before attempt 3. If the third attempt also throws, the
                // exception reaches the catch below.
                await Policy
                    .Handle<WebException>()
                    .WaitAndRetryAsync(
                        2,
                        retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)),
                        onRetry: (exception, timeSpan) =>
                        {
                            // attempt starts at 1 and goes up before each retry, so the message
                            // reads 2 of 3 and then 3 of 3.
                            attempt++;
                            DisplayRetryMessage(attempt, 3);
                        })
                    .ExecuteAsync(async () => resp = await _dataTransmission.PutData(SubmitDataInstance));

                // A response with a non-success status is not retried. It is reported with the
                // instance's own failure message.
                if (resp.IsSuccessStatusCode)
                {
                    OnSuccesfulProcessing(SubmitDataInstance.SuccessMessage);
                }
                else
                {
                    OnFailedProcessingResult(SubmitDataInstance.FailureMessage);
                }
            }
            catch (Exception)
            {
                // Any exception ends here with the generic error text, including a WebException
                // still thrown after the last retry.
                OnFailedProcessingResult(Resources.Common_ProcessingError);
            }

            return true;
        }

        private void DisplayRetryMessage(int attempt, int totalAttempts)
        {
            // ProcessFailed is set while a retry is pending, even though PrepViewForPosting
            // cleared it at the start.
            ProcessFailed = true;
            StatusMessage = string.Format(Resources.Confirmation_RetryMessage, attempt, totalAttempts);
        }

        /// <summary>
        /// Both outcome handlers call this first. It ends the processing state and clears
        /// UserHasNotConfirmed, and then each handler adds its own flags.
        /// </summary>
        private void OnCompletionOfProcessing(string statusMessage)
        {
            StatusMessage = statusMessage;
            ProcessComplete = true;
            IsProcessing = false;
            UserHasNotConfirmed = false;
        }

        private void OnSuccesfulProcessing(string statusMessage)
        {
            // The instance's success hook runs before the flags change. ClearInstance runs last,
            // after the caller has already read SuccessMessage from the instance.
            SubmitDataInstance.OnSuccessfulSubmit();
            OnCompletionOfProcessing(statusMessage);
            IsProcessing = false;
            ProcessSuccessful = true;

            SubmitDataInstance.ClearInstance();
        }

        private void OnFailedProcessingResult(string statusMessage)
        {
            SubmitDataInstance.OnFaiedSubmit();
            OnCompletionOfProcessing(statusMessage);
            ProcessFailed = true;
            // Buttons are turned back on only after a failure, so the user can confirm again.
            // After a success they stay off, as PrepViewForPosting left them.
            EnableButtons = true;
        }

        private void PrepViewForPosting()
        {
            // Every outcome flag is reset so that the results of an earlier attempt do not remain
            // when the user confirms again.
            EnableButtons = false;
            IsProcessing = true;
            ProcessComplete = false;
            ProcessFailed = false;
            ProcessSuccessful = false;
        }
    }
}
