/*
 * Persists the company's return label list through the shared persistent entity base, which
 * receives every dependency unchanged; the only behaviour added here is the choice of version
 * checking strategy.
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

namespace EvdaFen.SelfServe.App.Features.ReturnLabels
{
    public class PersistentReturnLabelListService : AbstractPersistentEntityService<List<ReturnLabel>>
    {
        public PersistentReturnLabelListService(
            IObjectRepository<RetrievalResult<List<ReturnLabel>>> objectRepository,
            IVersionAndDateStampValidator validator,
            IRetrieveData<List<ReturnLabel>> apiService,
            IFilePathGenerator filePathGenerator,
            ILogger logger,
            IAnalyticsAdapter analyticsAdapter,
            IVersionCheckingStrategyProvider versionCheckingStrategyProvider,
            IApplicationController applicationController)
            : base(objectRepository, validator, apiService, filePathGenerator, logger, analyticsAdapter, versionCheckingStrategyProvider, applicationController)
        {
            // Set after the base constructor has run, so the provider's Standard strategy replaces
            // any strategy the base constructor assigned.
            VersionCheckingStrategy = versionCheckingStrategyProvider.Standard();
        }
    }
}
