/*
 * Persistent entity service for the list of carrier free door keys. It passes its repository,
 * validator, data retriever and the other collaborators unchanged to
 * AbstractPersistentEntityService. It then sets VersionCheckingStrategy to the provider's
 * long-lived strategy. Because that assignment runs after the base constructor, it replaces any
 * strategy the base constructor set.
 */
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Services.RemoteDataRetrieval;
using EvdaFen.SelfServe.Core.AppLocker;
using System.Collections.Generic;
using EvdaFen.SelfServe.App.ObjectPersistence;


namespace EvdaFen.SelfServe.App.Features.LockerDoors.KeyManagement
{
    public class PersistentCarrierFreeDoorKeysService : AbstractPersistentEntityService<List<CarrierFreeDoorKey>>
    {
        public PersistentCarrierFreeDoorKeysService(IObjectRepository<RetrievalResult<List<CarrierFreeDoorKey>>> objectRepositoryFactory, IVersionAndDateStampValidator validator, IRetrieveData<List<CarrierFreeDoorKey>> apiService, IFilePathGenerator filePathGenerator, ILogger logger, IAnalyticsAdapter analyticsAdapter, IVersionCheckingStrategyProvider versionCheckingStrategyProvider, IApplicationController applicationController) : base(objectRepositoryFactory, validator, apiService, filePathGenerator, logger, analyticsAdapter, versionCheckingStrategyProvider, applicationController)
        {
            // represents the strategy as defined when this app shipped
            VersionCheckingStrategy = versionCheckingStrategyProvider.LongLived();
        }
    }
}
