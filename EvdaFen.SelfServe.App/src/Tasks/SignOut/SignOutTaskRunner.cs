using System;
using System.Threading;
using System.Threading.Tasks;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.UserInfo;
using EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement;
using EvdaFen.SelfServe.App.Security;
using EvdaFen.SelfServe.App.Services;
using Xamarin.Forms;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;

namespace EvdaFen.SelfServe.App.Tasks.SignOut
{
    /// <summary>
    /// Ends the user's session on the device: the tokens are revoked and forgotten, the user's
    /// keys, deliveries and stored user are deleted and the controller forgets them. Ends with a
    /// NotifySignOutCompleted message on the main thread, also when a step fails, so the sign-in
    /// page always follows.
    /// </summary>
    public class SignOutTaskRunner : ITaskRunner
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IUserInfoService _userInfoService;
        private readonly IAppLockerKeyService _appLockerKeyService;
        private readonly IDeliveryInfoService _deliveryInfoService;
        private readonly IApplicationController _applicationController;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IMainThreadService _mainThreadService;
        private readonly ILogger _logger;

        private static string ClassName => "[SignOutTaskRunner]";

        public SignOutTaskRunner(IAuthenticationService authenticationService,
            IUserInfoService userInfoService,
            IAppLockerKeyService appLockerKeyService,
            IDeliveryInfoService deliveryInfoService,
            IApplicationController applicationController,
            IMessagingCenter messagingCenter,
            IMainThreadService mainThreadService,
            ILogger logger)
        {
            _authenticationService = authenticationService;
            _userInfoService = userInfoService;
            _appLockerKeyService = appLockerKeyService;
            _deliveryInfoService = deliveryInfoService;
            _applicationController = applicationController;
            _messagingCenter = messagingCenter;
            _mainThreadService = mainThreadService;
            _logger = logger;
        }

        public async Task Run(CancellationToken token)
        {
            var methodId = $"{ClassName}.[Run]";

            await Task.Run(() =>
            {
                _logger.LogDebug($"{methodId} Signing the user out");

                // Cancelled before this point, nothing is cleared and NotifySignOutCompleted is
                // not sent.
                token.ThrowIfCancellationRequested();

                // The steps run in order and a throw skips the ones after it; the catch lets the
                // sign-out carry on to the message.
                try
                {
                    // Keys are deleted first, while the controller still holds the user, because
                    // they are found by the user's field person id. With no user in the controller
                    // the keys are left.
                    var userInfo = _applicationController.UserInfo;
                    if (userInfo != null)
                    {
                        _appLockerKeyService.DeleteKeys(userInfo.FieldPersonId());
                    }

                    _authenticationService.SignOut();
                    _userInfoService.Delete();
                    _deliveryInfoService.Delete();
                }
                catch (Exception e)
                {
                    _logger.LogError($"{methodId} Clearing the user's data failed: {e}");
                }

                // The controller is cleared outside the try, so it forgets the user and both
                // configurations even when clearing the stored data failed.
                _applicationController.UserInfo = null;
                _applicationController.FieldCompanyConfiguration = null;
                _applicationController.DynamicAccessConfiguration = null;

                var message = new NotifySignOutCompleted();
                _logger.LogDebug($"{methodId} Sending NotifySignOutCompleted ({message.Guid}) message to be handled...");
                _mainThreadService.RunOnMainThread(() => _messagingCenter.Send(message, nameof(NotifySignOutCompleted)));
            }, token);
        }
    }
}
