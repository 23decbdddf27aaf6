using EvdaFen.Barcodes;
using EvdaFen.Enums;
using EvdaFen.Konnect.Core.Lock;
using EvdaFen.OAuth2.Core;
using EvdaFen.SelfServe.App.Common.AppLockAccess;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Models;
using EvdaFen.SelfServe.App.Common.PlatformInterfaces;
using EvdaFen.SelfServe.App.Common.Services;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace EvdaFen.SelfServe.App.Common.Core
{
    /// <summary>
    /// State kept in memory only; the flow ids and door-open flags let the app restart the right
    /// flow on resume.
    /// </summary>
    public interface IApplicationFastCache
    {
        List<LockerInfo> LockerInfoAtCurrentSites { get; set; }
        bool EfficientReturn { get; set; }

        // track if a dynamic returns flow is active so that upon app resume
        // the correct flow can be restarted
        System.Guid? DynamicReturnsFlowId { get; set; }

        // track if a dynamic returns door is open when app resumes
        // indicates that Im here has not been tapped after door opened
        bool DynamicReturnsDoorOpen { get; set; }

        // track if a reopen flow is active so that upon app resume
        // the correct flow can be restarted
        System.Guid? ReopenFlowId { get; set; }
        
        // track if a reopen door is open when app resumes
        // indicates that Im here has not been tapped after door opened
        bool ReopenDoorOpen { get; set; }

        AppLocks LockControllerAppLocks { get; set; }

        ReturnsLockerActivityCode DynamicReturnsOpenedLockerNotSuitableCode { get; set; }

        AppLockModelWrapper DynamicReturnsAppLockWrapperToOpen { get; set; }

        /// <summary>
        /// A concurrent dictionary, so tokens can be added and removed from several threads without
        /// outside locking.
        /// </summary>
        ConcurrentDictionary<string, CancellationTokenSource> CancellationTokenSources { get; set; }
    }
}
