/*
 * Shows an error-style header for the reopen flow, using the Reopen_BluetoothIsNotAvailable
 * resource text. The page hands the locker manager to its reopen base page, and the view model
 * sets the header when it is constructed.
 */
using Xamarin.Forms.Xaml;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Workflows;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BluetoothIsNotAvailablePage : ReopenContentPage<BluetoothIsNotAvailablePageViewModel>
    {
        /// <summary>
        /// InitializeComponent must run in the constructor so the compiled XAML is loaded before
        /// the page is shown.
        /// </summary>
        public BluetoothIsNotAvailablePage(IReopenLockerManager reopenLockerManager) : base(reopenLockerManager)
        {
            InitializeComponent();
        }
    }

    public class BluetoothIsNotAvailablePageViewModel : ReopenViewModelBase
    {
        public BluetoothIsNotAvailablePageViewModel()
        {
            PageHeaderIcon = PageHeaderControl.Icons.Error;
            PageHeaderText = Resources.Reopen_BluetoothIsNotAvailable;
        }
    }
}
