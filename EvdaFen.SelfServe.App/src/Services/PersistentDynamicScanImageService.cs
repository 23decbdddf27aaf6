/*
 * Sets up the persistent entity service for dynamic scan images. Every dependency is passed
 * unchanged to AbstractPersistentEntityService, and the only local behavior is choosing the
 * short-lived version checking strategy.
 */
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.SelfServe.App.Services.RemoteDataRetrieval;

namespace EvdaFen.SelfServe.App.Services
{
    public class PersistentDynamicScanImageService : AbstractPersistentEntityService<DynamicScanImage>
    {
        public PersistentDynamicScanImageService(
            IObjectRepository<RetrievalResult<DynamicScanImage>> objectRepository, 
            IVersionAndDateStampValidator validator, 
            IRetrieveData<DynamicScanImage> apiService, 
            IFilePathGenerator filePathGenerator, 
            ILogger logger, 
            IAnalyticsAdapter analyticsAdapter, 
            IVersionCheckingStrategyProvider versionCheckingStrategyProvider, 
            IApplicationController applicationController
        ) : base(objectRepository, validator, apiService, filePathGenerator, logger, analyticsAdapter, versionCheckingStrategyProvider, applicationController)
        {
            // The base constructor runs first, so this assignment replaces any strategy it set.
            // From then on, this entity type uses the provider's ShortLived() strategy.
            VersionCheckingStrategy = versionCheckingStrategyProvider.ShortLived();
        }
    }
}
