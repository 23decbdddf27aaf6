/*
 * Picks one lock id from the candidates for a returns flow, or returns null.
 */
using System;
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Services
{
    public interface IReturnsLockerSelectorService
    {
        int? FindBestLocker(IEnumerable<int> potentialLockIds, Guid returnsFlowId);
    }
}
