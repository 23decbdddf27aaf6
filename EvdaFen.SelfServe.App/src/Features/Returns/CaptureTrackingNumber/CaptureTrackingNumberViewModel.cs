/*
 * Lets the user type a package tracking number and checks it with the package barcode wrapper. On
 * success the capture is handed to the callback held by the delegate tracker and the page is
 * popped; on failure a popup shows the reason. Cancel simply pops the page.
 */
using EvdaFen.SelfServe.App.Common.Core.BarcodeScanning;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;

namespace EvdaFen.SelfServe.App.Features.Returns.CaptureTrackingNumber
{
    public class CaptureTrackingNumberViewModel : SecureViewModelBase
    {
        private readonly IPackageBarcodeWrapper _packageBarcodeWrapper;
        private readonly IDelegateTracker _delegateTracker;
        private readonly INavigationService _navigationService;
        
        private string _barcode;
        
        public string Barcode
        {
            get => _barcode;
            set => SetProperty(ref _barcode, value);
        }        

        public ICommand OkCommand { get; set; }

        public CaptureTrackingNumberViewModel(
            IPackageBarcodeWrapper packageBarcodeWrapper,
            IDelegateTracker delegateTracker,
            INavigationService navigationService)
        {
            _packageBarcodeWrapper = packageBarcodeWrapper;
            _delegateTracker = delegateTracker;
            _navigationService = navigationService;

            OkCommand = CommandFactory.Create(HandleOk);
            
            CancelCommand = CommandFactory.Create(navigationService.PopAsync);
        }        
        
        private void HandleOk()
        {
            // A fresh capture instance is made for each OK press and attempted with the current
            // text.
            PackageBarcodeCaptureInstance packageBarcodeCaptureInstance = new PackageBarcodeCaptureInstance();

            packageBarcodeCaptureInstance.Attempt(_barcode);

            this.ProcessBarcodeCaptureInstance(packageBarcodeCaptureInstance);
        }
        
        public void ProcessBarcodeCaptureInstance(BarcodeCaptureInstance barcodeCaptureInstance)
        {
            string parsedOutput = "";
            // Validation reads this view model's Barcode, not the passed instance, so any caller
            // of this public method has the typed value checked.
            if (_packageBarcodeWrapper.TrackingNumberReturnedFromBarcodeOk(Barcode, out parsedOutput))
            {
                barcodeCaptureInstance.ParsedOutput = parsedOutput;
                // The callback runs before the page is popped, with ParsedOutput holding the
                // wrapper's parsed tracking number.
                _delegateTracker.ProcessBarcodeCapture.Invoke(barcodeCaptureInstance);
                _navigationService.PopAsync();
                return;
            }
            
            // On failure the page stays open and the instance's failure message is shown.
            barcodeCaptureInstance.Fail(Resources.Common_InvalidBarcode);
            Controller.DisplayPopUpMessage(barcodeCaptureInstance.Message);
        }
    }
}
