/*
 * Holds in-memory state that is shared across the returns, reopen and locker-searching flows. This
 * includes named cancellation token sources, locker info for the current sites, flow ids with
 * their door-open flags, and the app lock chosen to open. Nothing here is written to storage. Only
 * the dictionary is thread-safe; the other members are plain properties.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using EvdaFen.SelfServe.App.Common.AppLockAccess;
using EvdaFen.SelfServe.App.Common.Core.Locks;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Models;

namespace EvdaFen.SelfServe.App.Common.Core
{
    public class ApplicationFastCache : IApplicationFastCache
    {
        /// <summary>
        /// A thread-safe map from a name, such as the two key constants below, to a token source
        /// that can cancel a running operation.
        /// </summary>
        public ConcurrentDictionary<string, CancellationTokenSource> CancellationTokenSources { get; set; } = new ConcurrentDictionary<string, CancellationTokenSource>();

        public const string CancellationTokenSourceForLockerSearchingKey = "CancellationTokenSourceForLockerSearchingKey";
        public const string CancellationTokenSourceForLockerOpeningKey = "CancellationTokenSourceForLockerOpeningKey";
        /// <summary>
        /// Unlike the dictionary, this starts as null until something assigns it.
        /// </summary>
        public List<LockerInfo> LockerInfoAtCurrentSites { get; set; }

        public bool EfficientReturn { get; set; }
        public Guid? DynamicReturnsFlowId { get; set; }
        public bool DynamicReturnsDoorOpen { get; set; }

        public Guid? ReopenFlowId { get; set; }
        public bool ReopenDoorOpen { get; set; }

        public AppLocks LockControllerAppLocks { get; set; }

        public ReturnsLockerActivityCode DynamicReturnsOpenedLockerNotSuitableCode { get; set; }

        public AppLockModelWrapper DynamicReturnsAppLockWrapperToOpen { get; set; }
    }
}
