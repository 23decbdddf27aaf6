/*
 * Creates and validates the single in-progress return label order held by the instance service
 * base, seeding new orders from the signed-in user.
 */
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common;
using EvdaFen.SelfServe.App.Common.ObjectPersistence;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.ObjectPersistence;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.Enums;

namespace EvdaFen.SelfServe.App.Features.ReturnLabels
{
    public class ReturnLabelOrderInstanceService : InstanceServiceBase<EnhancedReturnLabelOrder>
    {
        public ReturnLabelOrderInstanceService(
            IObjectRepository<EnhancedReturnLabelOrder> objectRepository,
            IVersionAndDateStampValidator validator,
            IFilePathGenerator filePathGenerator,
            IApplicationController applicationController,
            IVersionCheckingStrategyProvider versionCheckingStrategyProvider)
            : base(objectRepository, validator, filePathGenerator, applicationController, versionCheckingStrategyProvider)
        {
        }

        protected override EnhancedReturnLabelOrder NewInstance()
        {
            var userInfo = ApplicationController.UserInfo;

            // A blank order takes the person and company ids from UserInfo via AsInt with 0 as the
            // argument, and its channel is fixed to the self-serve app; lines and delivery start
            // unset.
            return new EnhancedReturnLabelOrder
            {
                FieldPersonId = userInfo.FieldPersonId.AsInt(0),
                FieldCompanyId = userInfo.FieldCompanyId.AsInt(0),
                OrderChannel = FieldPersonOrderChannel.SelfServeApp
            };
        }

        /// <summary>
        /// A stored order counts as valid only when its version status is Valid and it has a line
        /// array, so an order saved before any lines were set fails this check.
        /// </summary>
        protected override bool LongLivedObjectIsValid(EnhancedReturnLabelOrder instance, ObjectVersionStatus status) => 
            status == ObjectVersionStatus.Valid && instance.EnhancedOrderLineSummaries != null;
    }
}
