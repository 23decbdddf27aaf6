/*
 * Backs a page that edits one scanned return item: its serial number, customer reference and
 * return condition. Init loads the selectable conditions from company configuration and then takes
 * the item, whose setter copies its values into bindable properties. Edits stay in those
 * properties, including a serial number read by the camera. OK writes them into the stored returns
 * instance, saves it and updates the passed item. Delete removes the item from the stored instance
 * and saves. Cancel just leaves the page, which discards the edits.
 */
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Core.BarcodeScanning;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.ReturnConditioning;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.Returns.DetailPage
{
    public class ReturnItemDetailsViewModel : SecureViewModelBase
    {
        private readonly IInstanceService<ReturnItemsConditioningInstance> _returnsInstanceService;
        private readonly ICaptureBarcodeData2 _captureBarcodeData;
        private readonly INotificationSoundProvider _notificationSoundProvider;
        private readonly INavigationService _navigationService;

        /// <summary>
        /// Filled by Init before ReturnItem is set, because the ReturnItem setter searches this
        /// list.
        /// </summary>
        public List<ReturnCondition> ReturnConditions { get; set; }

        private ReturnCondition _currentReturnCondition;
        public ReturnCondition CurrentReturnCondition
        {
            get => _currentReturnCondition;
            set => SetProperty(ref _currentReturnCondition, value);
        }

        private ReturnItem _returnItem;
        public ReturnItem ReturnItem
        {
            get => _returnItem;
            set
            {
                if (SetProperty(ref _returnItem, value))
                {
                    // The values are copied into separate properties, so the item itself only
                    // changes when OK persists them.
                    SerialNumber = _returnItem.SerialNumber;
                    CustomerRef = _returnItem.CustomerRef;
                    var currentCondition = _returnItem.ReturnItemState.ToReturnCondition();
                    // Maps the item's stored state to a condition and picks the equal entry from
                    // the configured list so the picker shows that instance; no match gives null,
                    // and more than one equal entry makes SingleOrDefault throw.
                    CurrentReturnCondition = ReturnConditions.SingleOrDefault(rc => rc.Equals(currentCondition));
                }
            }
        }

        private string _serialNumber;
        public string SerialNumber
        {
            get => _serialNumber;
            set => SetProperty(ref _serialNumber, value);
        }

        private string _customerRef;
        public string CustomerRef
        {
            get => _customerRef;
            set => SetProperty(ref _customerRef, value);
        }

        private double _scanButtonOpacity;
        public double ScanButtonOpacity
        {
            get => _scanButtonOpacity;
            set => SetProperty(ref _scanButtonOpacity, value);
        }

        private ICommand _okCommand;
        public ICommand OkCommand
        {
            get => _okCommand;
            set => SetProperty(ref _okCommand, value);
        }

        private ICommand _deleteCommand;
        public ICommand DeleteCommand
        {
            get => _deleteCommand;
            set => SetProperty(ref _deleteCommand, value);
        }

        private ICommand _serialScanCommand;
        public ICommand SerialScanCommand
        {
            get => _serialScanCommand;
            set => SetProperty(ref _serialScanCommand, value);
        }

        public ReturnItemDetailsViewModel(
            IInstanceService<ReturnItemsConditioningInstance> returnsInstanceService,
            ICaptureBarcodeData2 captureBarcodeData,
            INotificationSoundProvider notificationSoundProvider,
            INavigationService navigationService)
        {
            _returnsInstanceService = returnsInstanceService;
            _captureBarcodeData = captureBarcodeData;
            _notificationSoundProvider = notificationSoundProvider;
            _navigationService = navigationService;
            PageTitle = Resources.ReturnItemDetailsPage_Title;
            OkCommand = CommandFactory.Create(DoOk);
            CancelCommand = CommandFactory.Create(DoCancel);
            DeleteCommand = CommandFactory.Create(DoDelete);
            // Camera permission is requested first, and the scan only starts when it is granted.
            SerialScanCommand = new AsyncCommand(async () =>
            {
                if (await App.Controller.DoGetCameraPermissions())
                {
                    DoSerialScan();
                }
            });

            ScanButtonOpacity = 1.0d;
        }

        public override void Init(object initData)
        {
            base.Init(initData);

            // The conditions are copied into a new list before ReturnItem is assigned, which keeps
            // the order the setter needs.
            var returnConditions = Controller.FieldCompanyConfiguration.ReturnConditioning.ReturnConditions.ToList();
            ReturnConditions = new List<ReturnCondition>(returnConditions);
            ReturnItem = initData as ReturnItem;
        }

        private async Task<bool> DoSerialScan()
        {
            // Half opacity dims the scan button while capture is running; full opacity is restored
            // once the result has been handled.
            ScanButtonOpacity = 0.5d;
            var dataCaptured = await _captureBarcodeData.CaptureSingleGenericBarcode(Resources.SerialNumberScan_Prompt);
            ProcessScanResult(dataCaptured);
            ScanButtonOpacity = 1.0d;
            return true;
        }

        public void ProcessScanResult(BarcodeCaptureInstance attempt)
        {
            // An attempt that has not succeeded leaves the serial number unchanged and plays no
            // sound.
            if (!attempt.HasSucceeded())
            {
                return;
            }

            // Only the view model's copy changes; the stored item gets the new serial number when
            // OK is pressed.
            SerialNumber = attempt.ParsedOutput;
            _notificationSoundProvider.PlayScanCompleted();
        }

        private async void DoDelete()
        {
            var returnsInstance = _returnsInstanceService.GetInstance();
            // Removes the item passed in at Init from a freshly loaded instance, and saves before
            // leaving the page.
            returnsInstance.Items.Remove(_returnItem);
            await _returnsInstanceService.Save(returnsInstance);
            await _navigationService.PopAsync(true);
        }

        private async void DoCancel()
        {
            // Leaves without saving, so values edited here are dropped.
            await _navigationService.PopAsync(true);
        }

        private async void DoOk()
        {
            PersistBackToTheObjectModel();
            await _navigationService.PopAsync(true);
        }

        private void PersistBackToTheObjectModel()
        {
            var returnsInstance = _returnsInstanceService.GetInstance();
            // The match uses ReturnItem's values from before editing, because ReturnItem is only
            // updated at the end; exactly one stored item is expected to match, since
            // SingleOrDefault throws on several.
            var itemToModify = returnsInstance.Items.SingleOrDefault(x =>
                x.CustomerRef == ReturnItem.CustomerRef &&
                x.SerialNumber == ReturnItem.SerialNumber &&
                x.ReturnItemState == ReturnItem.ReturnItemState);

            var index = returnsInstance.Items.IndexOf(itemToModify);
            // Writes the edited fields into the stored item and converts the chosen condition back
            // to a return state.
            returnsInstance.Items[index].CustomerRef = _customerRef;
            returnsInstance.Items[index].SerialNumber = _serialNumber;
            returnsInstance.Items[index].ReturnItemState = _currentReturnCondition.ToReturnState();
            // Blocks on the save and only logs whether it succeeded; DoOk pops the page either
            // way.
            var successfullySaved = _returnsInstanceService.Save(returnsInstance).Result;
            Logger.LogDebug($"returnsInstanceService.Save returned: [{successfullySaved}]");

            // Brings the item passed in at Init in line with what was saved, so a later match
            // against ReturnItem finds the updated stored item.
            ReturnItem.CustomerRef = _customerRef;
            ReturnItem.SerialNumber = _serialNumber;
            ReturnItem.ReturnItemState = _currentReturnCondition.ToReturnState();
        }
    }
}
