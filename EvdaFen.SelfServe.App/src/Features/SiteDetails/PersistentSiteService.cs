/*
 * Provides the persistence-backed entity service for Site records by handing every collaborator to
 * the generic base service. The constructor then sets VersionCheckingStrategy from the provider's
 * LongLived option. The base constructor runs first, so this assignment is the value left in
 * effect once construction finishes.
 */
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Services.RemoteDataRetrieval;
using EvdaFen.SelfServe.Core;

namespace EvdaFen.SelfServe.App.Features.SiteDetails
{
    public class PersistentSiteService : AbstractPersistentEntityService<Site>
    {
        public PersistentSiteService(IObjectRepository<RetrievalResult<Site>> objectRepository,
                                     IVersionAndDateStampValidator validator,
                                     IRetrieveData<Site> apiService,
                                     IFilePathGenerator filePathGenerator,
                                     ILogger logger,
                                     IAnalyticsAdapter analyticsAdapter,
                                     IVersionCheckingStrategyProvider versionCheckingStrategyProvider,
                                     IApplicationController applicationController) : base(
            objectRepository, validator, apiService, filePathGenerator, logger, analyticsAdapter,
            versionCheckingStrategyProvider, applicationController)
        {
            // This runs after the base constructor, so any strategy the base assigned is
            // overwritten here.
            VersionCheckingStrategy = versionCheckingStrategyProvider.LongLived();
        }
    }
}
