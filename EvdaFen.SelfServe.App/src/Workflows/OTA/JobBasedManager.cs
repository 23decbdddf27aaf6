/*
 * Runs the collection code flow for a signed-in user on top of CollectionCodeManagerBase, passing
 * every dependency except the configuration service straight to the base. Start fills CompanyCode
 * from the configuration service before handing over to the base flow. Cancel and Done both log an
 * analytics event and return to the menu. Every event goes through the TrackEvent override, which
 * tags it with the flow id. StartWithPrompt is the alternative entry that shows a prompt page
 * bound to this manager.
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

namespace EvdaFen.SelfServe.App.Workflows.OTA
{
    /// <summary>
    /// Collection code flow for a signed-in user, using the user token and the configured field
    /// company code.
    /// </summary>
    public class JobBasedManager : CollectionCodeManagerBase
    {
        /// <summary>
        /// Assigned only in the constructor and read only in Start to fetch the field company code.
        /// </summary>
        private ICollectionCodeConfigurationService _collectionCodeConfigurationService;

        protected override string ClassName => "[" + nameof(JobBasedManager) + "]";
        /// <summary>
        /// Fixed at false here, where the anonymous OtaManager returns true; the base reads this
        /// instead of checking the signed-in user.
        /// </summary>
        protected override bool Anonymous => false;
        /// <summary>
        /// Names "UserToken", whereas the anonymous flow names "ClientCredentialsToken".
        /// </summary>
        protected override string AuthenticatedToken => "UserToken";
        public JobBasedManager(ILogger logger,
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
                                   ICollectionCodeConfigurationService collectionCodeConfigurationService,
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
            _collectionCodeConfigurationService = collectionCodeConfigurationService;
        }

        /// <summary>
        /// The company code is set before base.Start so the base flow starts with the configured
        /// value; the anonymous flow clears it to an empty string at the same point.
        /// </summary>
        public override void Start()
        {
            string classAndMethodName = ClassName + ".[" + nameof(Start) + "]";
            Logger.LogDebug(classAndMethodName + " Entered method");

            //Set company code from settings
            CompanyCode = _collectionCodeConfigurationService.GetFieldCompanyCollectionCode();
            // Called last, so a change to CompanyCode after this line would come too late for the
            // base start.
            base.Start();
        }

        /// <summary>
        /// Cancel and Done differ only in the event name; both end on the menu, while the anonymous
        /// flow's cancel goes to sign-in.
        /// </summary>
        public override void CancelOta()
        {
            TrackEvent("Cancel");
            ShowMenu();
        }

        public override void DoneOta()
        {
            TrackEvent("Done");
            ShowMenu();
        }
        /// <summary>
        /// A null payload is replaced with a new dictionary, so callers may omit it for events with
        /// no extra data.
        /// </summary>
        protected override void TrackEvent(string eventName, Dictionary<string, string> payload = null)
        {
            if (payload == null)
            {
                payload = new Dictionary<string, string>();
            }

            // Overwrites any CollectionFlowId the caller put in the payload, and mutates a payload
            // the caller passed in.
            payload["CollectionFlowId"] = CollectionCodeFlowId.ToString();
            // Events are named with the "AuthCollectionCode." prefix, e.g. "Done" is tracked as
            // "AuthCollectionCode.Done".
            AnalyticsAdapter.TrackEvent("AuthCollectionCode." + eventName, payload, true);
        }

        /// <summary>
        /// The event is tracked before the page is shown, so it is recorded even if displaying the
        /// page fails. The anonymous OtaManager throws here instead.
        /// </summary>
        public override void StartWithPrompt()
        {
            TrackEvent("ShowSearchUsingCollectionCodePrompt");
            // The page receives this manager so its actions can call back into the same flow
            // instance.
            NavigationService.Display(PageBuilder.JobBasedSearchUsingCollectionCodePromptPage(this));
        }
    }
}
