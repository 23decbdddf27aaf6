/*
 * Specializes the generic persistent entity service for one DeliveryDetails value, forwarding all
 * eight dependencies to the base constructor. It then selects the provider's ShortLived version
 * checking strategy, the same choice as the all-deliveries service.
 */
using EvdaFen.SelfServe.App.Common.Logging;    
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Services.RemoteDataRetrieval;
using EvdaFen.SelfServe.Core;


namespace EvdaFen.SelfServe.App.Features.Deliveries.Services
{
    public class PersistentLatestDeliveryDetailsService : AbstractPersistentEntityService<DeliveryDetails>
    {
        /// <summary>
        /// The repository and retriever must both be typed on DeliveryDetails to match the base
        /// class's type argument.
        /// </summary>
        public PersistentLatestDeliveryDetailsService(IObjectRepository<RetrievalResult<DeliveryDetails>> objectRepository, IVersionAndDateStampValidator validator, IRetrieveData<DeliveryDetails> apiService, IFilePathGenerator filePathGenerator, ILogger logger, IAnalyticsAdapter analyticsAdapter, IVersionCheckingStrategyProvider versionCheckingStrategyProvider, IApplicationController applicationController) : base(objectRepository, validator, apiService, filePathGenerator, logger, analyticsAdapter, versionCheckingStrategyProvider, applicationController)
        {
            // Set after base construction completes, so this strategy is the one in effect once
            // the object is built.
            VersionCheckingStrategy = versionCheckingStrategyProvider.ShortLived();
        }
    }
}
