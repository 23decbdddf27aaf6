/*
 * Lower-level analytics target that sets the user id, exposes an install id, and records named
 * events with string properties.
 */
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Common.Services.Analytics
{
    public interface IAnalyticsSink
    {
        void SetUserId(string userId);

        string GetInstallId();

        void TrackEvent(string name, IDictionary<string, string> properties);
    }
}
