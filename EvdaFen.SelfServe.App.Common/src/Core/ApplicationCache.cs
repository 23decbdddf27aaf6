/*
 * Keeps the selected site id in a MonkeyCache barrel under a prefixed key, so the value lasts
 * across app restarts for up to 30 days.
 */
using System;
using EvdaFen.SelfServe.App.Common.Logging;
using MonkeyCache;
using Newtonsoft.Json;

namespace EvdaFen.SelfServe.App.Common.Core
{
    public class ApplicationCache : IApplicationCache
    {
        private const string ApplicationCacheKeyPrefix = "EvdaFen.SelfServe.App.ApplicationCache";

        private readonly IBarrel _barrel;
        private readonly ILogger _logger;

        public ApplicationCache(IBarrel barrel, ILogger logger)
        {
            _barrel = barrel;
            _logger = logger;
        }

        //Key Helpers
        private string SelectedSiteIdKey => $"{ApplicationCacheKeyPrefix}-SelectedSiteId";

        //Helpers
        public int? SelectedSiteId
        {
            get => _barrel.Get<int?>(SelectedSiteIdKey);
            set
            {
                // Each set empties any existing entry and adds it again, so every assignment
                // restarts the 30-day expiry, even when the value is unchanged.
                if (_barrel.Exists(SelectedSiteIdKey))
                    _barrel.Empty(SelectedSiteIdKey);

                _barrel.Add(SelectedSiteIdKey, value, TimeSpan.FromDays(30));
            }
        }
    }
}
