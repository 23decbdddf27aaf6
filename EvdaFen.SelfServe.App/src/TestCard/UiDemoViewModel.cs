using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.ViewModels;
using EvdaFen.SelfServe.Core;

namespace EvdaFen.SelfServe.App.TestCard
{
    /// <summary>
    /// Data for the UI demo page: a resource format string with a number to format, the signed-in
    /// user's site address, two formatted sample lines and the company's scan guidance image,
    /// which shows once it has loaded.
    /// </summary>
    public class UiDemoViewModel : SecureViewModelBase
    {
        private readonly IDynamicScanImageService _dynamicScanImageService;

        public UiDemoViewModel(IDynamicScanImageService dynamicScanImageService)
        {
            _dynamicScanImageService = dynamicScanImageService;
        }

        public string ResourceStringToUse { get; private set; }

        public int FormattedStringCounter { get; private set; }

        public Address Address { get; private set; }

        private string _base64Image;
        public string Base64Image
        {
            get => _base64Image;
            // Only this setter notifies, as the image arrives after Init has returned.
            private set => SetProperty(ref _base64Image, value);
        }

        public string Label1Text { get; private set; }

        public string Label2Text { get; private set; }

        public override void Init(object initData)
        {
            base.Init(initData);

            ResourceStringToUse = Resources.OtherLockerBank_Number;
            FormattedStringCounter = 3;
            Address = Controller?.UserInfo?.SiteAddress();
            // With the counter at 3, Label1Text formats the resource with 3 and Label2Text with 4.
            Label1Text = string.Format(ResourceStringToUse, FormattedStringCounter);
            Label2Text = string.Format(ResourceStringToUse, FormattedStringCounter + 1);
            LoadScanImage();
        }

        /// <summary>
        /// Init does not wait for this; the image shows whenever the load finishes.
        /// </summary>
        private async void LoadScanImage()
        {
            var methodId = "[UiDemoViewModel].[LoadScanImage]";
            var fieldCompanyId = Controller?.FieldCompanyConfiguration?.FieldCompanyId;
            // Without a loaded configuration no image is requested and Base64Image stays null.
            if (fieldCompanyId == null)
            {
                return;
            }

            var scanImage = await _dynamicScanImageService.GetDynamicScanImage(fieldCompanyId.Value, false);
            Logger?.LogDebug($"{methodId} Scan image {(scanImage?.Image == null ? "not " : string.Empty)}found");
            Base64Image = scanImage?.Image;
        }
    }
}
