/*
 * Passes user ids, install-id lookups and named events with string properties straight through to
 * the App Center SDK.
 */
using Microsoft.AppCenter;
using System.Collections.Generic;

namespace EvdaFen.SelfServe.App.Common.Services.Analytics
{
    public class AppCenterAnalyticsSink : IAnalyticsSink
    {
        public void SetUserId(string userId)
        {
            // Ignore null or empty user ids as those can cause app center SDK crashes
            if (!string.IsNullOrWhiteSpace(userId))
            {
                AppCenter.SetUserId(userId);
            }
        }

        public string GetInstallId()
        {
            // Blocks the calling thread until the SDK's asynchronous install-id lookup finishes,
            // then returns the result as a string.
            return AppCenter.GetInstallIdAsync().Result.ToString();
        }

        public void TrackEvent(string name, IDictionary<string,string> properties)
        {
            global::Microsoft.AppCenter.Analytics.Analytics.TrackEvent(name, properties);
        }
    }
}
