using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autofac;
using EvdaFen.SelfServe.App.Common.Core.BarcodeScanning;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Features.Returns.MainPage;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.ReturnConditioning;
using Xunit;

namespace EvdaFen.Tests.App
{
    /// <summary>
    /// Return labels scanned on the returns page go into the stored returns instance in the
    /// company's first condition, for the user's own site, and a label scanned twice is refused.
    /// </summary>
    [Collection("MockApi")]
    public class FeaturesReturnsTests
    {
        /// <summary>
        /// The camera: hands the page each label in turn and keeps what the page told it.
        /// </summary>
        private class Camera : ICaptureBarcodeData2
        {
            private readonly string[] _labels;

            public Camera(params string[] labels) => _labels = labels;

            public List<string> Refusals { get; } = new List<string>();

            public Task ContinuallyCapture1DBarcodes(Action<BarcodeCaptureInstance> onScanAction, string prompt)
            {
                foreach (var label in _labels)
                {
                    var capture = new BasicBarcodeCaptureInstance();
                    capture.Attempt(label);
                    onScanAction(capture);
                }

                return Task.CompletedTask;
            }

            public Task<BarcodeCaptureInstance> CaptureSingleGenericBarcode(string prompt) => throw new NotSupportedException();

            public Task ScanSuccess() => Task.CompletedTask;

            public Task ScanUnsuccessful(string message)
            {
                Refusals.Add(message);
                return Task.CompletedTask;
            }
        }

        private class MainThread : IMainThreadService
        {
            public void RunOnMainThread(Action action) => action();
        }

        [Fact]
        public async Task LabelScannedTwice_IsRefused_AndStoredOnce()
        {
            using var app = new FeaturesAppFixture();
            app.Controller.FieldCompanyConfiguration.ReturnConditioning.ReturnConditions =
                new[] { new ReturnCondition { Id = 1, Description = "Good Stock" }, new ReturnCondition { Id = 5, Description = "Waste" } };
            app.Controller.UserInfo.SiteId = "118";
            app.Controller.UserInfo.SiteName = "BB1973 Sampletown";
            var camera = new Camera("TRK0001", "TRK0002", "TRK0001");
            var instances = app.Resolve<IInstanceService<ReturnItemsConditioningInstance>>();
            var page = app.Resolve<ReturnsPageViewModel>(TypedParameter.From<ICaptureBarcodeData2>(camera),
                TypedParameter.From<IMainThreadService>(new MainThread()), TypedParameter.From(instances));
            page.Init(null);

            await page.DoScanItemAsync();

            Assert.Equal(new[] { EvdaFen.SelfServe.App.Resources.ReturnItems_DuplicateTrackingNumberScan }, camera.Refusals);
            Assert.Equal(2, page.ReturnItemsSource.Count);
            var stored = instances.GetInstance().Items;
            Assert.Equal(new[] { "TRK0001", "TRK0002" }, stored.ConvertAll(x => x.TrackingNumber));
            Assert.All(stored, x => Assert.Equal("Good Stock", x.ReturnItemState.Description));
            // A new return goes back to the user's own site, so the items can go into a locker.
            Assert.Equal("BB1973 Sampletown", page.ReturnSiteDisplayName);
            Assert.True(page.ShowPlaceInLockerButton);
        }
    }
}
