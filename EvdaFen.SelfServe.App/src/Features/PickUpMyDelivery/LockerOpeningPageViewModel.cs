/*
 * Drives the page shown while a locker is opening, and lets either the user or the device going to
 * sleep ask the pick-up manager to stop. One flag gates the stop command and is cleared on first
 * use. The sleep handler removes its own subscription, so it acts only once.
 */
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Controls;
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
    public class LockerOpeningPageViewModel : PickUpMyDeliveryViewModelBase
    {
        private bool _canStopOpening = false;
        private AsyncCommand _stopOpeningCommand;

        private static string ClassName => $"[{nameof(LockerOpeningPageViewModel)}]";

        private bool CanStopOpening
        {
            get
            {
                return _canStopOpening;
            }
            set
            {
                // Raises CanExecuteChanged only on a real change, so the bound control re-queries
                // its state only when the flag flips.
                if (_canStopOpening != value)
                {
                    _canStopOpening = value;
                    ((AsyncCommand)StopOpeningCommand).RaiseCanExecuteChanged();
                }
            }
        }

        public AsyncCommand StopOpeningCommand
        {
            get
            {
                return _stopOpeningCommand;
            }
            set
            {
                SetProperty(ref _stopOpeningCommand, value);
            }
        }

        public LockerOpeningPageViewModel(IMessagingCenter messagingCenter)
        {
            string methodId = ClassName + $".[{nameof(LockerOpeningPageViewModel)} ctor]";

            // The handler unsubscribes itself before acting, so only the first Sleep message
            // reaches StopOpeningAsync.
            messagingCenter.Subscribe<Sleep>
            (
                this,
                nameof(Sleep),
                (Sleep message) =>
                {
                    messagingCenter.Unsubscribe<Sleep>
                        (
                            this,
                            nameof(Sleep)
                        );

                    Logger.LogDebug($"{methodId} Subscription for [{nameof(Sleep)}] invoked for message id {message.Guid}.");

                    PickUpMyDeliveryManager.StopOpeningAsync();
                }
            );

            PageHeaderIcon = PageHeaderControl.Icons.InformationBlue;
            PageHeaderText = Resources.PickUpMyDelivery_OpeningLocker;
            // Must be assigned before CanStopOpening is set, because that setter raises
            // CanExecuteChanged on this command and would hit null otherwise.
            StopOpeningCommand = new AsyncCommand(StopOpening, _ => CanStopOpening);
            CanStopOpening = true;
        }

        private async Task StopOpening()
        {
            // Cleared before awaiting so a repeated tap cannot start a second stop, and nothing
            // here sets it back to true.
            CanStopOpening = false;

            await PickUpMyDeliveryManager.StopOpeningAsync();
        }
    }
}
