/*
 * Drives the searching-for-lockers screen: it sets the header icon and text and exposes a stop
 * command, gated only by CanStopSearch. Running the command disables it and then asks the reopen
 * locker manager to stop searching.
 */
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    public class LockerSearchPageViewModel : ReopenViewModelBase
    {
        private bool _canStopSearch;

        public bool CanStopSearch
        {
            get => this._canStopSearch;
            set
            {
                if (this._canStopSearch != value)
                {
                    this._canStopSearch = value;
                    StopSearchingCommand.RaiseCanExecuteChanged();
                }
            }
        }


        private AsyncCommand _stopSearchingCommand;

        public AsyncCommand StopSearchingCommand
        {
            get => this._stopSearchingCommand;
            set => this.SetProperty(ref this._stopSearchingCommand, value);
        }

        public LockerSearchPageViewModel()
        {
            PageHeaderIcon = Controls.PageHeaderControl.Icons.SearchBlue;
            PageHeaderText = Resources.Reopen_SearchingForLockers;

            StopSearchingCommand = new AsyncCommand(StopSearching, () => CanStopSearch);
            // This is set after the command is created because the setter calls
            // StopSearchingCommand and would throw on null.
            CanStopSearch = true;
        }

        private async Task StopSearching()
        {
            // This disables the command before awaiting, so repeated taps cannot start a second
            // stop; nothing here re-enables it.
            CanStopSearch = false;
            await this.ReopenLockerManager.StopSearchingAsync();
        }
    }
}
