/*
 * Persistent entity service for a single FieldUserAppLockerKey. It passes its repository,
 * validator, data retriever and the other collaborators straight to
 * AbstractPersistentEntityService. Its constructor then sets VersionCheckingStrategy to the
 * provider's long-lived strategy, which replaces any strategy the base constructor assigned.
 */
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Services.RemoteDataRetrieval;
using EvdaFen.SelfServe.Core.AppLocker;

namespace EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement
{
    public class PersistentFieldUserAppLockerKeyService : AbstractPersistentEntityService<FieldUserAppLockerKey>
    {
        public PersistentFieldUserAppLockerKeyService(IObjectRepository<RetrievalResult<FieldUserAppLockerKey>> objectRepositoryFactory, IVersionAndDateStampValidator validator, IRetrieveData<FieldUserAppLockerKey> apiService, IFilePathGenerator filePathGenerator, ILogger logger, IAnalyticsAdapter analyticsAdapter, IVersionCheckingStrategyProvider versionCheckingStrategyProvider, IApplicationController applicationController) : base(objectRepositoryFactory, validator, apiService, filePathGenerator, logger, analyticsAdapter, versionCheckingStrategyProvider, applicationController)
        {
            // represents the strategy as defined when this app shipped
            VersionCheckingStrategy = versionCheckingStrategyProvider.LongLived();
        }
    }
}
