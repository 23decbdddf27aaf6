using System;
using EvdaFen.SelfServe.App.Core;

namespace EvdaFen.SelfServe.App.Tasks.RetrieveConfig
{
    /// <summary>
    /// Carries a config retrieval result to the app data updated handlers.
    /// </summary>
    public class ConfigRetrievedEventArgs : EventArgs
    {
        public ConfigRetrievalResult ConfigRetrievalResult { get; set; }
    }
}
