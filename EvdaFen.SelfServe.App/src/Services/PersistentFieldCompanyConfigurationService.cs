/*
 * Keeps a locally persisted FieldCompanyConfiguration through the shared persistent entity base
 * class, passing every dependency straight to it. The constructor body then sets the version
 * checking strategy to the provider's long-lived one. This replaces whatever strategy the base
 * constructor chose, since the base constructor runs first.
 */
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.SelfServe.App.Services.RemoteDataRetrieval;
using EvdaFen.SelfServe.Configuration;

namespace EvdaFen.SelfServe.App.Services
{
    public class PersistentFieldCompanyConfigurationService : AbstractPersistentEntityService<FieldCompanyConfiguration>
    {
        public PersistentFieldCompanyConfigurationService(IObjectRepository<RetrievalResult<FieldCompanyConfiguration>> objectRepository,
                                             IVersionAndDateStampValidator validator,
                                             IRetrieveData<FieldCompanyConfiguration> apiService,
                                             IFilePathGenerator filePathGenerator,
                                             ILogger logger,
                                             IAnalyticsAdapter analyticsAdapter,
                                             IVersionCheckingStrategyProvider versionCheckingStrategyProvider,
                                             IApplicationController applicationController)
            : base(objectRepository, validator, apiService, filePathGenerator, logger, analyticsAdapter, versionCheckingStrategyProvider, applicationController) => VersionCheckingStrategy = versionCheckingStrategyProvider.LongLived();
    }
}
