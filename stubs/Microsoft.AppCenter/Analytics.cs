// Stand-in for the App Center SDK (not served): an analytics event is recorded, not sent.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var props = properties == null ? "" : string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
            AppCenter.Record($"TrackEvent [{name}] {{{props}}}");
        }
    }
}
