/*
 * Specializes the generic persistent entity service for a list of Delivery values. All eight
 * dependencies are passed unchanged to the base constructor, and the only added behaviour is
 * picking the provider's ShortLived version checking strategy, so any loading or storing comes
 * from the inherited members.
 */
using System.Collections.Generic;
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
    /// <summary>
    /// The type argument List&lt;Delivery&gt; must match the repository and retriever generics the
    /// constructor takes.
    /// </summary>
    public class PersistentAllDeliveriesService : AbstractPersistentEntityService<List<Delivery>>
    {
        public PersistentAllDeliveriesService(IObjectRepository<RetrievalResult<List<Delivery>>> objectRepository, IVersionAndDateStampValidator validator, IRetrieveData<List<Delivery>> apiService, IFilePathGenerator filePathGenerator, ILogger logger, IAnalyticsAdapter analyticsAdapter, IVersionCheckingStrategyProvider versionCheckingStrategyProvider, IApplicationController applicationController) : base(objectRepository, validator, apiService, filePathGenerator, logger, analyticsAdapter, versionCheckingStrategyProvider, applicationController)
        {
            // Runs after the base constructor, so this assignment replaces any strategy the base
            // may have set during construction.
            VersionCheckingStrategy = versionCheckingStrategyProvider.ShortLived();
        }
    }
}
