/*
 * Backs the returns screen shown while lockers are being searched for: it sets a search icon and
 * title on the page header and exposes a command that tells the returns manager to stop searching.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Localization;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns;

public class ReturnsLockerSearchMsdPageViewModel : ReturnsViewModelBase
{
    private ICommand _stopSearchingCommand;
    public ICommand StopSearchingCommand
    {
        get => _stopSearchingCommand;
        set => SetProperty(ref _stopSearchingCommand, value);
    }

    public ReturnsLockerSearchMsdPageViewModel(IDynamicReturnsManager dynamicReturnsManager) : base(dynamicReturnsManager)
    {
        PageHeaderIcon = PageHeaderControl.Icons.SearchBlue;
        PageHeaderTitle = Resources.DynamicReturns_SearchingForLockers;

        // The lambda captures the manager passed to the constructor, so the command calls that
        // instance.
        StopSearchingCommand = CommandFactory.Create(() =>
        {
            dynamicReturnsManager.StopSearching();
        });
    }
}
