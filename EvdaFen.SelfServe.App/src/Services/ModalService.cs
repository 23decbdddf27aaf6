/*
 * Shows modal UI over the current main page. The door-open modal is built and pushed on the main
 * thread. Its outcome is not returned; instead a MessagingCenter message, with this service as
 * sender, is sent when the modal disappears, so subscribers must listen for one of the two string
 * constants. Yes/no questions use a plain alert whose answer is awaited.
 */
using System;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Features.LockerDoors.DynamicCollections;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Services
{
    public class ModalService : IModalService
    {
        private readonly ILogger _logger;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IMainThreadService _mainThreadService;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// Message names that subscribers pass to MessagingCenter to receive the door-open result.
        /// Exactly one of the two is sent each time the modal disappears.
        /// </summary>
        public const string DoorOpenModalResult_ProceedToVerify = "DoorOpenModalProceedToVerify";
        public const string DoorOpenModalResult_Closed = "DoorOpenModalClosed";

        private static string ClassName => "[ModalService]";

        public ModalService(ILogger logger, IMessagingCenter messagingCenter, IMainThreadService mainThreadService,INavigationService navigationService)
        {
            _logger = logger;
            _messagingCenter = messagingCenter;
            _mainThreadService = mainThreadService;
            _navigationService = navigationService;
        }

        public void ShowDoorOpenModal(DoorOpenMode doorOpenMode, string doorOpenTitle, string additionalText)
        {
            var methodId = $"{ClassName}.[{nameof(ShowDoorOpenModal)}]";

            // The method does not wait for the push. Callers learn the outcome only through the
            // messages.
            _mainThreadService.RunOnMainThread(async () =>
            {
                var doorOpenModal = new DoorOpenModal();
                var viewModel = doorOpenModal.BindingContext as DoorOpenModalViewModel;
                viewModel.DoorMode = doorOpenMode;
                viewModel.DoorOpenModalTitle = doorOpenTitle;
                // The same title value fills both title properties.
                viewModel.DoorOpenModalTitleEnhanced = doorOpenTitle;
                viewModel.AdditionalText = additionalText;

                doorOpenModal.Disappearing += (modalSender, modalE) =>
                {
                    // Any result other than ProceedToVerify is reported as Closed.
                    if (viewModel.Result == DoorOpenModalViewModel.DoorOpenModalResult.ProceedToVerify)
                    {
                        _logger.LogDebug($"{methodId} Sending ModalService (NO GUID YET) ProceedToVerify message to be handled...");
                        _messagingCenter.Send(this, DoorOpenModalResult_ProceedToVerify);
                    }
                    else
                    {
                        _logger.LogDebug($"{methodId} Sending ModalService (NO GUID YET) Closed message to be handled...");
                        _messagingCenter.Send(this, DoorOpenModalResult_Closed);
                    }
                };
                    
                await Application.Current.MainPage.Navigation.PushModalAsync(doorOpenModal);
            });
        }

        /// <summary>
        /// Returns true when the accept button is pressed and false for cancel. Unlike
        /// ShowDoorOpenModal, it runs on the caller's thread rather than through the main thread
        /// service.
        /// </summary>
        public async Task<bool> ShowPopupQuestionModal(string title, string message, string accept, string cancel)
        {
            return await Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
        }
    }
}
