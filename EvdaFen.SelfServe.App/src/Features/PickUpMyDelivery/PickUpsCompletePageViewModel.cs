/*
 * Success page after all pickups: shows the complete message with an OK icon and offers a Done
 * command that calls the manager.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Controls;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
	public class PickUpsCompletePageViewModel : PickUpMyDeliveryViewModelBase
	{
		private ICommand _doneCommand;

		public ICommand DoneCommand
		{
			get { return _doneCommand; }
			set { SetProperty(ref _doneCommand, value); }
		}

		public PickUpsCompletePageViewModel()
		{
			PageHeaderText = Resources.PickUpMyDelivery_Complete;
			PageHeaderIcon = PageHeaderControl.Icons.Ok;
			// The lambda reads the manager only when it runs, after the base Init has set it.
			DoneCommand = CommandFactory.Create(() =>
			{
				PickUpMyDeliveryManager.Done();
			});
		}
	}
}
