using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.SelfServe.ReturnConditioning;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// Holds the signed-in user's returns being conditioned (the items scanned, their conditions
    /// and the return site), kept across pages and sessions until the return is done or cancelled.
    /// </summary>
    public class ReturnItemsConditioningInstanceService : InstanceServiceBase<ReturnItemsConditioningInstance>
    {
        public ReturnItemsConditioningInstanceService(
            IObjectRepository<ReturnItemsConditioningInstance> objectRepository,
            IVersionAndDateStampValidator validator,
            IFilePathGenerator filePathGenerator,
            IApplicationController applicationController,
            IVersionCheckingStrategyProvider versionCheckingStrategyProvider)
            : base(objectRepository, validator, filePathGenerator, applicationController, versionCheckingStrategyProvider)
        {
        }

        protected override ReturnItemsConditioningInstance NewInstance()
        {
            return new ReturnItemsConditioningInstance();
        }

        /// <summary>
        /// A stored return is kept only when its version matches and it still holds its item list.
        /// </summary>
        protected override bool LongLivedObjectIsValid(ReturnItemsConditioningInstance instance, ObjectVersionStatus status) =>
            status == ObjectVersionStatus.Valid && instance.Items != null;
    }
}
