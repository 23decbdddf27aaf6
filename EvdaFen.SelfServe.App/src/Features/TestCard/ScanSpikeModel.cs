/*
 * Collects distinct one-dimensional barcode values into a list that the view binds to. The scan
 * command starts continual capture, and each captured value is checked against Items. A repeated
 * value plays an error sound and is reported as unsuccessful, while a new value is appended, plays
 * a completion sound and is reported as a success. OK and Cancel both return to the home page, and
 * tapping an item clears the selection.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using EvdaFen.SelfServe.App.Common.Core.BarcodeScanning;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;

using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    public class ScanSpikeModel : SecureViewModelBase
    {
        private readonly ICaptureBarcodeData2 _captureBarcodeData;
        private readonly INotificationSoundProvider _soundProvider;

        private ObservableCollection<string> _items;
        public ObservableCollection<string> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        private string _selectedItem;
        public string SelectedItem
        {
            get => _selectedItem;
            set => SetProperty(ref _selectedItem, value);
        }

        public ICommand OkCommand { get; set; }

        public ICommand ScanCommand { get; set; }

        public ICommand ItemTappedCommand { get; set; }

        public ScanSpikeModel(
            ICaptureBarcodeData2 captureBarcodeData,
            INotificationSoundProvider soundProvider)
        {
            _captureBarcodeData = captureBarcodeData;
            _soundProvider = soundProvider;

            // Items must be non-null before scanning starts, because the capture callback calls
            // Any and Add on it.
            Items = new ObservableCollection<string>();

            OkCommand = CommandFactory.Create(ShowHomePage);
            CancelCommand = CommandFactory.Create(ShowHomePage);
            ScanCommand = CommandFactory.Create(BeginScanning);

            ItemTappedCommand = CommandFactory.Create<string>(ItemTapped);
        }

        private void ShowHomePage()
        {
            Controller.ShowHomePage();
        }

        private void BeginScanning()
        {
            _captureBarcodeData.ContinuallyCapture1DBarcodes(s => {
                // A duplicate is an exact, case-sensitive string match on ParsedOutput, so "ABC"
                // and "abc" are both kept.
                if (Items.Any(x => x == s.ParsedOutput))
                {
                    _soundProvider.PlayErrorEncountered();
                    _captureBarcodeData.ScanUnsuccessful("Already scanned");
                    return;
                }
                else
                {
                    // Adding to the ObservableCollection raises a change notification, so a bound
                    // list shows the new value.
                    Items.Add(s.ParsedOutput);
                    _soundProvider.PlayScanCompleted();
                    _captureBarcodeData.ScanSuccess();
                }
            },
            "Peform scanning");
        }

        private void ItemTapped(string tappedItem)
        {
            // The tapped value is ignored; only the selection is reset to null.
            SelectedItem = null;
        }
    }
}
