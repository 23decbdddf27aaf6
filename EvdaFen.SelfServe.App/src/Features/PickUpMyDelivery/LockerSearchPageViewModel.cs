/*
 * Drives the locker search page by setting its header and offering a stop command, which disables
 * itself and then asks the delivery manager to stop searching.
 */
using System;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Controls;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.PickUpMyDelivery
{
	public class LockerSearchPageViewModel : PickUpMyDeliveryViewModelBase
	{
		private bool _canStopSearch;
		public bool CanStopSearch
		{
			get { return _canStopSearch; }
			set
			{
				// Notifies the command only on a real change, so its CanExecute is re-queried only
				// when the answer differs.
				if (_canStopSearch != value)
				{
					_canStopSearch = value;
					StopSearchingCommand.RaiseCanExecuteChanged();
				}
			}
		}
		private AsyncCommand _stopSearchingCommand;
		public AsyncCommand StopSearchingCommand
		{
			get { return _stopSearchingCommand; }
			set { SetProperty(ref _stopSearchingCommand, value); }
		}
		public LockerSearchPageViewModel() : base()
		{
			PageHeaderIcon = PageHeaderControl.Icons.SearchBlue;
			PageHeaderText = Resources.PickUpMyDelivery_SearchingForLockers;
			StopSearchingCommand = new AsyncCommand(StopSearching, () => CanStopSearch);
			// Must follow the command's creation, because the setter calls StopSearchingCommand,
			// which would still be null before that.
			this.CanStopSearch = true;
		}
		private async Task StopSearching()
		{
			// Disabled before awaiting, so a second tap during the stop call cannot start another
			// stop.
			CanStopSearch = false;
			await PickUpMyDeliveryManager.StopSearchingAsync();
		}
	}
}
