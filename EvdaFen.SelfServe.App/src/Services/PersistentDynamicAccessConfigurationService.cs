/*
 * Keeps a locally persisted DynamicAccessConfiguration through the shared persistent entity base
 * class, which receives the repository, validator, remote retrieval service and supporting
 * services unchanged. The constructor body then switches the version checking strategy to the
 * provider's long-lived one. Because the base constructor finishes before this assignment, any
 * strategy the base set up during construction is overwritten.
 */
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.SelfServe.App.Services.RemoteDataRetrieval;
using EvdaFen.SelfServe.Core;

namespace EvdaFen.SelfServe.App.Services
{
    public class PersistentDynamicAccessConfigurationService : AbstractPersistentEntityService<DynamicAccessConfiguration>
    {
        public PersistentDynamicAccessConfigurationService(IObjectRepository<RetrievalResult<DynamicAccessConfiguration>> objectRepositoryFactory,
                                             IVersionAndDateStampValidator validator,
                                             IRetrieveData<DynamicAccessConfiguration> apiService,
                                             IFilePathGenerator filePathGenerator,
                                             ILogger logger,
                                             IAnalyticsAdapter analyticsAdapter,
                                             IVersionCheckingStrategyProvider versionCheckingStrategyProvider,
                                             IApplicationController applicationController)
            : base(objectRepositoryFactory, validator, apiService, filePathGenerator, logger, analyticsAdapter, versionCheckingStrategyProvider, applicationController) => VersionCheckingStrategy = versionCheckingStrategyProvider.LongLived();
    }
}
