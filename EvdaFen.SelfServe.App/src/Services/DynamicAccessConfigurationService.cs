using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.Core;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// A user is dynamic when their dynamic access configuration grants access: the one the last
    /// refresh gave the controller or, before a refresh, the one stored for the user.
    /// </summary>
    public class DynamicAccessConfigurationService : IDynamicAccessConfigurationService
    {
        private readonly IApplicationController _applicationController;
        private readonly IEntityService<DynamicAccessConfiguration> _dynamicAccessConfigurationEntityService;
        private readonly ILogger _logger;

        private static string ClassName => "[DynamicAccessConfigurationService]";

        public DynamicAccessConfigurationService(IApplicationController applicationController,
            IEntityService<DynamicAccessConfiguration> dynamicAccessConfigurationEntityService,
            ILogger logger)
        {
            _applicationController = applicationController;
            _dynamicAccessConfigurationEntityService = dynamicAccessConfigurationEntityService;
            _logger = logger;
        }

        public bool UserIsDynamic()
        {
            var methodId = $"{ClassName}.[UserIsDynamic]";

            var configuration = _applicationController.DynamicAccessConfiguration;
            // Before the first refresh the controller holds no configuration, so the stored one
            // for the user's field person is read. Without a user nothing is read and the user is
            // not dynamic.
            if (configuration == null && _applicationController.UserInfo != null)
            {
                configuration = _dynamicAccessConfigurationEntityService.GetEntityFromCache(
                    _applicationController.UserInfo.FieldPersonId.AsInt(0));
            }

            // A missing configuration, or one whose AccessGranted isn't true, means not dynamic.
            var userIsDynamic = configuration?.AccessGranted == true;
            _logger.LogDebug($"{methodId} {userIsDynamic}");

            return userIsDynamic;
        }
    }
}
