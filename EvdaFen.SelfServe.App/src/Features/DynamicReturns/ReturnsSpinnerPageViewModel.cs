using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    /// <summary>
    /// Waiting screen for a locker opening; the title comes from the navigation data and the user
    /// can stop the opening.
    /// </summary>
    public class ReturnsSpinnerPageViewModel : ReturnsViewModelBase
    {
        private static string ClassName => "[ReturnsSpinnerPageViewModel]";

        private readonly IMessagingCenter _messagingCenter;

        private ICommand _stopOpeningCommand;
        public ICommand StopOpeningCommand { get => _stopOpeningCommand; set => SetProperty(ref _stopOpeningCommand, value); }

        public ReturnsSpinnerPageViewModel(IDynamicReturnsManager dynamicReturnsManager, IMessagingCenter messagingCenter)
            : base(dynamicReturnsManager)
        {
            string methodId = ClassName + $".[{nameof(ReturnsSpinnerPageViewModel)}].ctor";

            _messagingCenter = messagingCenter;
            PageHeaderIcon = PageHeaderControl.Icons.InformationBlue;
            StopOpeningCommand = CommandFactory.Create(dynamicReturnsManager.StopOpening);

            // On the first "Sleep" message while this page shows, the opening is stopped, so the
            // locker does not keep opening while the device sleeps.
            messagingCenter.Subscribe<Sleep>(this, "Sleep", message =>
            {
                // Unsubscribes before stopping, so a repeated "Sleep" message never calls
                // StopOpening a second time.
                messagingCenter.Unsubscribe<Sleep>(this, "Sleep");
                Logger.LogDebug($"{methodId} Subscription for [Sleep] invoked for message id {message.Guid}.");
                dynamicReturnsManager.StopOpening();
            });
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // Only a string replaces the header title; any other value keeps the inherited title.
            if (initData is string dataValue)
            {
                PageHeaderTitle = dataValue;
            }
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();

            // The page blocks back and leaves only once the opening has ended, so a later "Sleep"
            // must not stop another opening.
            _messagingCenter.Unsubscribe<Sleep>(this, "Sleep");
        }
    }
}
