using System.Linq;
using System.Threading.Tasks;
using Autofac;
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Permissions;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Workflows;
using EvdaFen.SelfServe.App.Workflows.DynamicReturns;
using EvdaFen.SelfServe.Collection;
using EvdaFen.SelfServe.Configuration;
using EvdaFen.SelfServe.Core;
using EvdaFen.SelfServe.ReturnConditioning;
using Xamarin.Essentials;
using Xamarin.Forms;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;

namespace EvdaFen.SelfServe.App.Core
{
    /// <summary>
    /// The app's one controller (registered single instance): it holds the signed-in user's
    /// session state and starts the app-wide moves (home, sign out, the dynamic flows, pop-ups).
    /// The flows and pages it starts are resolved when used, as they depend on it in turn.
    /// </summary>
    public class ApplicationController : IApplicationController
    {
        private readonly ILifetimeScope _scope;
        private readonly IMainThreadService _mainThreadService;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IPermissionsService _permissionsService;
        private readonly ILogger _logger;

        private static string ClassName => "[ApplicationController]";

        public ApplicationController(ILifetimeScope scope,
            IMainThreadService mainThreadService,
            IMessagingCenter messagingCenter,
            IPermissionsService permissionsService,
            ILogger logger)
        {
            _scope = scope;
            _mainThreadService = mainThreadService;
            _messagingCenter = messagingCenter;
            _permissionsService = permissionsService;
            _logger = logger;
        }

        public UserInfo UserInfo { get; set; }

        public FieldCompanyConfiguration FieldCompanyConfiguration { get; set; }

        public DynamicAccessConfiguration DynamicAccessConfiguration { get; set; }

        public SiteConfiguration SiteConfiguration { get; } = new SiteConfiguration();

        /// <summary>
        /// Set by the refresh task while it runs, cleared when its result arrives.
        /// </summary>
        public bool RefreshInProgress { get; set; }

        public void SignOut(SignOutType signOutType)
        {
            var methodId = $"{ClassName}.[SignOut]";
            _logger.LogDebug($"{methodId} Signing out: {signOutType}");

            App.DoSignOutUser(signOutType);
        }

        public async Task<bool> DoGetCameraPermissions()
        {
            var methodId = $"{ClassName}.[DoGetCameraPermissions]";

            var status = await _permissionsService.RequestPermission<Xamarin.Essentials.Permissions.Camera>();
            _logger.LogDebug($"{methodId} Camera permission: {status}");

            return status == PermissionStatus.Granted;
        }

        /// <summary>
        /// Tells the pages that the app is going to sleep (a door opening in progress is
        /// cancelled). The app may be ended while asleep, so what the log holds is written out.
        /// </summary>
        public void Sleep()
        {
            var methodId = $"{ClassName}.[Sleep]";
            var message = new Sleep();
            _logger.LogDebug($"{methodId} Sending Sleep ({message.Guid}) message to be handled...");

            _messagingCenter.Send(message, nameof(Sleep));

            _logger.Close();
        }

        public void ShowHomePage()
        {
            var methodId = $"{ClassName}.[ShowHomePage]";
            _logger.LogDebug(methodId);

            _mainThreadService.RunOnMainThread(App.ShowHomePage);
        }

        public void StartDynamicCollections()
        {
            var methodId = $"{ClassName}.[StartDynamicCollections]";
            _logger.LogDebug(methodId);

            _scope.Resolve<ICollectionManager>().StartPickupMyDelivery();
        }

        /// <summary>
        /// Starts returns afresh, never in demo mode, as the home menu does.
        /// </summary>
        public void StartDynamicReturns()
        {
            var methodId = $"{ClassName}.[StartDynamicReturns]";
            _logger.LogDebug(methodId);

            var dynamicReturnsManager = _scope.Resolve<IDynamicReturnsManager>();
            dynamicReturnsManager.DemoMode = false;
            dynamicReturnsManager.Start();
        }

        public Task DisplayPopUpMessage(string message)
        {
            var methodId = $"{ClassName}.[DisplayPopUpMessage]";
            _logger.LogDebug($"{methodId} {message}");

            return Device.InvokeOnMainThreadAsync(() =>
                _scope.Resolve<INavigationService>().MainPage.DisplayAlert(string.Empty, message, "OK"));
        }

        /// <summary>
        /// With collected items waiting to be verified, the user confirms sending them (for the
        /// signed-in field person and company); otherwise, with a started return's verified items,
        /// the user confirms sending those; with nothing to submit, home is shown.
        /// </summary>
        public async Task RouteBasedOnState()
        {
            var methodId = $"{ClassName}.[RouteBasedOnState]";

            var collectionInstanceService = _scope.Resolve<IInstanceService<CollectionInstance>>();
            var collectionInstance = collectionInstanceService.GetInstance();
            var analyticsAdapter = _scope.Resolve<IAnalyticsAdapter>();
            var configuration = _scope.Resolve<IAppConfiguration>();
            CommonSubmitDataInstance submitDataInstance;

            if (collectionInstance.TrackingNumbers.Any())
            {
                if (UserInfo != null)
                {
                    collectionInstance.FieldPersonId = UserInfo.FieldPersonId();
                    collectionInstance.FieldCompanyId = UserInfo.FieldCompanyId.AsInt(0);
                }

                var itemCount = collectionInstance.TrackingNumbers.Length;
                submitDataInstance = new CommonSubmitDataInstance(
                    configuration.SubmitCollectionUrl().AsUri(),
                    collectionInstanceService.Clear,
                    collectionInstance,
                    Resources.CollectItems_Complete,
                    Resources.Common_ProcessingError,
                    $"Submit {itemCount} collected item{(itemCount == 1 ? string.Empty : "s")}?",
                    Resources.Common_VerifyCollections,
                    analyticsAdapter.TrackVerifyCollectSubmitted,
                    analyticsAdapter.TrackVerifyCollectFailed);
                _logger.LogDebug($"{methodId} {itemCount} collected items to submit - asking to confirm");
            }
            else
            {
                // A return whose drop-off was started from Verify returns sends its verified items.
                var returnsInstanceService = _scope.Resolve<IInstanceService<ReturnItemsConditioningInstance>>();
                var returnsInstance = returnsInstanceService.GetInstance();
                if (returnsInstance.ReturnsInstanceState != ReturnsInstanceState.STARTED || !returnsInstance.ItemsHaveBeenScanned())
                {
                    _logger.LogDebug($"{methodId} No collected or verified return items to submit - showing home");
                    ShowHomePage();
                    return;
                }

                var returnCount = returnsInstance.Items.Count;
                submitDataInstance = new CommonSubmitDataInstance(
                    configuration.ReturnsConditioningUrl().AsUri(),
                    returnsInstanceService.Clear,
                    returnsInstance,
                    Resources.ReturnItems_ReturnsComplete,
                    Resources.Common_ProcessingError,
                    $"Submit {returnCount} return item{(returnCount == 1 ? string.Empty : "s")}?",
                    Resources.Common_VerifyReturns,
                    analyticsAdapter.TrackVerifyReturnSubmitted,
                    analyticsAdapter.TrackVerifyReturnFailed);
                _logger.LogDebug($"{methodId} {returnCount} verified return items to submit - asking to confirm");
            }

            await _scope.Resolve<INavigationService>().PushAsync(_scope.Resolve<IPageBuilder>().ConfirmSubmit(submitDataInstance));
        }
    }
}
