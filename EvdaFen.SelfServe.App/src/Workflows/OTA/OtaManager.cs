/*
 * Sets up the shared collection-code workflow in CollectionCodeManagerBase for anonymous OTA
 * collections. It marks the flow as anonymous, names the token it uses, and clears any company
 * code before the base Start runs. Cancelled flows are sent to the sign-in page. Every analytics
 * event sent through TrackEvent is tagged with the flow id and an AnonCollectionCode prefix. The
 * two reopen-locker managers are only passed through to the base class.
 */
using EvdaFen.SelfServe.Core;
using Xamarin.Forms;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Common.Services.LockerInfoData;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Permissions;
using EvdaFen.SelfServe.App.Common.Services;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;
using EvdaFen.SelfServe.App.Common.Config;
using System.Collections.Generic;
using System;

namespace EvdaFen.SelfServe.App.Workflows.OTA
{
    public class OtaManager : CollectionCodeManagerBase
    {
        /// <summary>
        /// Overrides the base log prefix so messages name this class.
        /// </summary>
        protected override string ClassName => "[" + nameof(OtaManager) + "]";
        /// <summary>
        /// Both overrides are constants: this workflow always reports itself as anonymous and
        /// always uses the ClientCredentialsToken name.
        /// </summary>
        protected override bool Anonymous => true;
        protected override string AuthenticatedToken => "ClientCredentialsToken";
        public OtaManager(ILogger logger,
                                   IAnalyticsAdapter analyticsAdapter,
                                   INavigationService navigationService,
                                   IPageBuilder pageBuilder,
                                   IMainThreadService mainThreadService,
                                   IOtaDeliveryInfoService otaDeliveryInfoService,
                                   ILockController lockController,
                                   IMessagingCenter messagingCenter,
                                   ILockerInfoService lockerInfoService,
                                   IApplicationFastCache applicationFastCache,
                                   IEntityService<Site> siteEntityService,
                                   IConnectivityService connectivityService,
                                   IBleAvailabilityService bleAvailabilityService,
                                   ITimerService timerService,
                                   IApplicationController applicationController,
                                   IAppConfiguration appConfiguration,
                                   ICollectionCodeReopenLockerManager collectionCodeReopenLockerManager,
                                   ICollectionCodeSingleReopenLockerManager collectionCodeSingleReopenLockerManager)
                             : base(logger,
                                   analyticsAdapter,
                                   navigationService,
                                   pageBuilder,
                                   mainThreadService,
                                   otaDeliveryInfoService,
                                   lockController,
                                   messagingCenter,
                                   lockerInfoService,
                                   applicationFastCache,
                                   siteEntityService,
                                   connectivityService,
                                   bleAvailabilityService,
                                   timerService,
                                   applicationController,
                                   appConfiguration,
                                   collectionCodeReopenLockerManager,
                                   collectionCodeSingleReopenLockerManager)
        {
        }

        public override void Start()
        {
            string classAndMethodName = ClassName + ".[" + nameof(Start) + "]";
            Logger.LogDebug(classAndMethodName + " Entered method");

            ///Unintender behaviour is to clear field company scanned collection code
            ///OTA uses anonymous endpoint and does not use authentication
            ///Authenticated endpoints verifies field company and sms collection code
            ///OTA doesnt authenticate, with anonymous endpoint and this clears the scanned field company collection code
            CompanyCode = string.Empty;
            // CompanyCode is cleared before base.Start, so whatever the base does on start sees an
            // empty code.
            base.Start();
        }
        public override void StartWithPrompt()
        {
            string classAndMethodName = ClassName + ".[" + nameof(StartWithPrompt) + "]";
            Logger.LogError(classAndMethodName + " not implemented!");
            throw new NotImplementedException();
        }
        public override void CancelOta()
        {
            // Tracked as "AnonCollectionCode.Cancel" through the TrackEvent override below, then
            // the sign-in page is shown.
            TrackEvent("Cancel");
            ShowSignInPage();
        }
        protected override void TrackEvent(string eventName, Dictionary<string, string> payload = null)
        {
            // Callers may pass no payload. A new dictionary is made so the flow id can always be
            // added.
            if (payload == null)
            {
                payload = new Dictionary<string, string>();
            }

            // Indexer assignment overwrites any OtaCollectionFlowId the caller set, and it changes
            // the caller's own dictionary when one is passed. For example, TrackEvent("Cancel")
            // sends "AnonCollectionCode.Cancel" with a single OtaCollectionFlowId entry.
            payload["OtaCollectionFlowId"] = CollectionCodeFlowId.ToString();
            AnalyticsAdapter.TrackEvent("AnonCollectionCode." + eventName, payload, true);
        }
    }
}
