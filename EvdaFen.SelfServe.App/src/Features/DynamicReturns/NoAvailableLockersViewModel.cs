/*
 * Page model for the no-available-lockers page, with an error icon and title. Unlike the
 * manager-driven variant, its find-other-locations command navigates directly. It logs the call,
 * clears the stack back to the root and shows the site lookup page built by the page builder.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    public class NoAvailableLockersViewModel : ReturnsViewModelBase
    {
        /// <summary>
        /// Yields "[NoAvailableLockersViewModel]" as a prefix for log lines.
        /// </summary>
        private static string ClassName
        {
            get { return $"[{nameof(NoAvailableLockersViewModel)}]"; }
        }

        public ICommand FindOtherLocationsCommand { get; set; }

        public NoAvailableLockersViewModel(IDynamicReturnsManager dynamicReturnsManager, INavigationService navigationService, IPageBuilder pageBuilder): base(dynamicReturnsManager)
        {
            PageHeaderTitle = Resources.Dynamic_NoAvailableLockersFound;
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            FindOtherLocationsCommand = CommandFactory.Create(() =>
            {
                Logger.LogDebug($"{ClassName} FindOtherLocationsCommand invoked");
                // Builds a new site lookup page on each invocation.
                navigationService.PopToRootAndDisplay(pageBuilder.SiteLookup());
            });
        }
    }
}
