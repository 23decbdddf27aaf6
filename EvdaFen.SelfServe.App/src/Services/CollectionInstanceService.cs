using EvdaFen.Enums;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.SelfServe.Collection;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Holds the signed-in user's collection being verified (the tracking numbers scanned so far),
    /// kept across sessions until it is submitted or cleared.
    /// </summary>
    public class CollectionInstanceService : InstanceServiceBase<CollectionInstance>
    {
        public CollectionInstanceService(
            IObjectRepository<CollectionInstance> objectRepository,
            IVersionAndDateStampValidator validator,
            IFilePathGenerator filePathGenerator,
            IApplicationController applicationController,
            IVersionCheckingStrategyProvider versionCheckingStrategyProvider)
            : base(objectRepository, validator, filePathGenerator, applicationController, versionCheckingStrategyProvider)
        {
        }

        /// <summary>
        /// A new collection made in the app, stamped with the current user's ids (0 when unknown).
        /// </summary>
        protected override CollectionInstance NewInstance()
        {
            var userInfo = ApplicationController.UserInfo;

            return new CollectionInstance(FieldPersonCommandSource.SelfServeApp)
            {
                FieldPersonId = userInfo?.FieldPersonId.AsInt(0) ?? 0,
                FieldCompanyId = userInfo?.FieldCompanyId.AsInt(0) ?? 0
            };
        }

        protected override bool LongLivedObjectIsValid(CollectionInstance instance, ObjectVersionStatus status) =>
            status == ObjectVersionStatus.Valid;
    }
}
