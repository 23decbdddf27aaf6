/*
 * Reopens lockers in the collection-code flow and then hands control back to the OTA flow instead
 * of switching the main page. It turns on the base PublishReopenedEvent flag when constructed. Its
 * done and complete hooks both broadcast a ReopenComplete message through the messaging center.
 * The done hook then also pops the navigation stack to its root, while the complete hook leaves
 * navigation alone.
 */
using Xamarin.Forms;
using EvdaFen.SelfServe.App.Common.Config.Toggles;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Services;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Core.PageManagement;
using EvdaFen.SelfServe.App.Permissions;
using EvdaFen.SelfServe.App.Core.Locks;
using EvdaFen.SelfServe.App.Common.Core;
using EvdaFen.SelfServe.App.Common.Messages;
using EvdaFen.SelfServe.App.Common.Services;
using IApplicationController = EvdaFen.SelfServe.App.Common.Services.IApplicationController;

namespace EvdaFen.SelfServe.App.Workflows.OTA
{
    public class CollectionCodeSingleReopenLockerManager : CollectionCodeReopenLockerManager, ICollectionCodeSingleReopenLockerManager
    {
        /// <summary>
        /// Declared again here so log lines from this class carry its own name rather than the
        /// parent's.
        /// </summary>
        private static string ClassName => "[" + nameof(CollectionCodeSingleReopenLockerManager) + "]";
        public CollectionCodeSingleReopenLockerManager(ILogger logger,
                                                       IReopenLockersToggles reopenLockersToggles,
                                                       IAnalyticsAdapter analyticsAdapter,
                                                       IMessagingCenter messagingCenter,
                                                       INavigationService navigationService,
                                                       IPageBuilder pageBuilder,
                                                       IBleAvailabilityService bleAvailabilityService,
                                                       ILockController lockController,
                                                       IApplicationFastCache applicationFastCache,
                                                       IMainThreadService mainThreadService,
                                                       IDynamicDoorService dynamicDoorService,
                                                       IApplicationController applicationController) : base(logger, reopenLockersToggles, analyticsAdapter, messagingCenter, navigationService, pageBuilder, bleAvailabilityService, lockController, applicationFastCache, mainThreadService, dynamicDoorService, applicationController)
        {
            // Set in the constructor, so the flag holds before any reopen work can start.
            PublishReopenedEvent = true;
        }

        protected override void ShowPageAfterDone()
        {
            // Replaces the parent's sign-in/main-page switch. The message is sent first and the
            // stack popped afterwards, so subscribers, which MessagingCenter calls synchronously,
            // hear of completion before the page changes.
            ReturnToOtaFlow();
            NavigationService.PopToRoot();
        }

        protected override void ShowPageAfterComplete()
        {
            // Sends the same message as the done hook but leaves the navigation stack as it is.
            ReturnToOtaFlow();
        }

        private void ReturnToOtaFlow()
        {
            string classAndMethodName = ClassName + ".[" + nameof(ReturnToOtaFlow) + "]";
            Logger.LogDebug(classAndMethodName + " Entered method");
            // Subscribers receive this only if they subscribe with sender type
            // IReopenLockerManager and the message name "ReopenComplete". The payload is an empty
            // ReopenComplete.
            MessagingCenter.Send<IReopenLockerManager, ReopenComplete>(this, "ReopenComplete", new ReopenComplete());
        }
    }
}
