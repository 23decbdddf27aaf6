/*
 * Persists locker key sets through the shared persistent entity base class, handing it the
 * repository, validator, remote retrieval, file path, logging, analytics and version-checking
 * dependencies unchanged. The only behaviour this subclass adds is picking the long-lived
 * version-checking strategy.
 */
using EvdaFen.SelfServe.App.Common.DTOs;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Services.RemoteDataRetrieval;
using Xamarin.Forms.Internals;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.SelfServe.Core.AppLocker;


namespace EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement
{
    /// <summary>
    /// Persistent, version-checked store for a user's locker key set, built on the shared entity
    /// service base.
    /// </summary>
    public class PersistentAppLockerKeyService : AbstractPersistentEntityService<AppLockerUserKeys>
    {
        /// <summary>
        /// The base constructor runs before this body, so VersionCheckingStrategy is assigned after
        /// base construction. It uses the same provider instance that was also passed to the base.
        /// </summary>
        public PersistentAppLockerKeyService(IObjectRepository<RetrievalResult<AppLockerUserKeys>> objectRepositoryFactory, IVersionAndDateStampValidator validator, IRetrieveData<AppLockerUserKeys> apiService, IFilePathGenerator filePathGenerator, ILogger logger, IAnalyticsAdapter analyticsAdapter, IVersionCheckingStrategyProvider versionCheckingStrategyProvider, IApplicationController applicationController) : base(objectRepositoryFactory, validator, apiService, filePathGenerator, logger, analyticsAdapter, versionCheckingStrategyProvider, applicationController)
        {
            // represents the strategy as defined when this app shipped
            VersionCheckingStrategy = versionCheckingStrategyProvider.LongLived();
        }
    }
}
