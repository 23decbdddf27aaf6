using EvdaFen.SelfServe.App.Common;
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

        /// <summary>
        /// A new return goes back to the signed-in user's own site; with no user or site known, no
        /// return site is chosen.
        /// </summary>
        protected override ReturnItemsConditioningInstance NewInstance()
        {
            var userInfo = ApplicationController.UserInfo;
            var siteId = userInfo?.SiteId.AsInt();

            return new ReturnItemsConditioningInstance
            {
                ReturnSite = siteId == null ? null : new Site(siteId.Value, userInfo.SiteName)
            };
        }

        /// <summary>
        /// A stored return is kept only when its version matches and it still holds its item list.
        /// </summary>
        protected override bool LongLivedObjectIsValid(ReturnItemsConditioningInstance instance, ObjectVersionStatus status) =>
            status == ObjectVersionStatus.Valid && instance.Items != null;
    }
}
