/*
 * Serves application settings from a local settings store and keeps that store in step with a
 * settings API. Each typed getter looks up the entry by the enum member's name, checks that its
 * Type text matches exactly, parses Value, and throws a plain Exception if any step fails. Each
 * overload that takes a defaultValue catches any exception and returns the default instead.
 * GetSettingsAsync chooses between the store and the API by AccessStrategy, and an API read
 * replaces the stored settings. UpdateBoolSetting sends a PUT and caches the new value only if the
 * PUT succeeds.
 */
using System.Threading.Tasks;
using System.Linq;
using System;
using System.Collections.Generic;
using EvdaFen.SelfServe.App.Common.Config;
using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Enums;


namespace EvdaFen.SelfServe.App.Common.Services.SettingsData
{
    public class SettingsService : ISettingsService
    {
        private ILogger _logger;
        private IAppConfiguration _appConfiguration;
        private IClientWrapper _clientWrapper;
        private ISettingsStore _settingsStore;
        private static string ClassName { get => "[SettingsService]"; }

        public SettingsService(  ILogger logger,
                                IAppConfiguration appConfiguration,
                                IClientWrapper clientWrapper,
                                ISettingsStore settingsStore)
        {
            _appConfiguration = appConfiguration;
            _clientWrapper = clientWrapper;
            _settingsStore = settingsStore;
            _logger = logger;
        }

        /// <summary>
        /// Cached returns the store contents. Standard throws. Refresh returns the API result, or
        /// the store contents when the API result is null. Online returns the API result even when
        /// it is null. Any strategy value not handled in the switch leaves settings null, so the
        /// method returns null.
        /// </summary>
        public async Task<IEnumerable<Setting>> GetSettingsAsync(
            AccessStrategy accessStrategy = AccessStrategy.Cached
        )
        {
            string methodId = $"{ClassName}.[GetSettingsAsync]";
            
            // The store is read before the switch. A null API result leaves the store untouched,
            // so the Refresh fallback still holds the current cached settings.
            IList<Setting> settingsFromStore = _settingsStore.GetAll();
            IEnumerable<Setting> settings = null;

            switch (accessStrategy)
            {
                case AccessStrategy.Cached:
                    _logger.LogDebug(methodId + " Cached Strategy - returning Settings from store");
                    return settingsFromStore;
                case AccessStrategy.Standard:
                    throw new NotImplementedException("Standard Strategy Not Implemented");
                case AccessStrategy.Refresh:
                    settings = await GetSettingsFromApiAsync();
                    if ( settings == null )
                    {
                        _logger.LogDebug(methodId + " API result was null - returning data from store");
                        return settingsFromStore;
                    }
                    break;
                case AccessStrategy.Online:
                    settings = await GetSettingsFromApiAsync();
                    break;
            }
            return settings;
        }

        /// <summary>
        /// Any failure in the strict overload yields defaultValue: a missing entry, a wrong Type,
        /// or an unparsable Value.
        /// </summary>
        public bool GetBoolSetting(EvdaFen.SelfServe.Core.Enums.Setting setting, bool defaultValue)
        {
            try
            {
                return GetBoolSetting( setting );

            }
            catch
            {
            }

            return defaultValue;
        }


        public bool GetBoolSetting(EvdaFen.SelfServe.Core.Enums.Setting setting)
        {
            // The key is the enum member's name from ToString, and the Type check that follows is
            // an exact, case-sensitive comparison with "bool".
            Data.Setting x = _settingsStore.Get(setting.ToString());

            if (x == null) throw new Exception("Setting Not Found");

            if (x.Type != "bool") throw new Exception("Setting is not a bool");

            bool result;
            // bool.TryParse ignores case, so "True", which UpdateBoolSetting writes, and "false"
            // both parse.
            if (!bool.TryParse(x.Value, out result))
                throw new Exception("Setting could not be parsed as a bool");

            return result;
        }
        
        public int GetIntSetting(EvdaFen.SelfServe.Core.Enums.Setting setting, int defaultValue)
        {
            try
            {
                return GetIntSetting(setting);
            }
            catch
            {
            }

            return defaultValue;
        }

        public int GetIntSetting(EvdaFen.SelfServe.Core.Enums.Setting setting)
        {
            Data.Setting x = _settingsStore.Get(setting.ToString());

            if (x == null)
                throw new Exception("Setting Not Found");

            if (x.Type != "int")
                throw new Exception("Setting is not an int");

            bool result;
            int value;
            // The text must be a whole number in int range; for example, "30" gives 30, but "3.5"
            // or a value above int.MaxValue fails and throws.
            result = int.TryParse(x.Value, out value);

            if (!result)
                throw new Exception("Setting could not be parsed as an int");

            return value;
        }

        public string GetStringSetting(EvdaFen.SelfServe.Core.Enums.Setting setting)
        {
            Data.Setting x = _settingsStore.Get(setting.ToString());

            if (x == null) throw new Exception("Setting Not Found");

            if (x.Type != "string") throw new Exception("Setting is not a string");

            // Value is returned without any check, so a null or empty string passes through.
            return x.Value;
        }

        public string GetStringSetting(EvdaFen.SelfServe.Core.Enums.Setting setting, string defaultValue)
        {
            try
            {
                return GetStringSetting(setting);
            }
            catch
            {
            }

            return defaultValue;
        }


        public int[] GetIntArraySetting(EvdaFen.SelfServe.Core.Enums.Setting setting, int[] defaultValue)
        {
            try
            {
                return GetIntArraySetting(setting);
            }
            catch
            {
            }

            return defaultValue;
        }

        public int[] GetIntArraySetting(EvdaFen.SelfServe.Core.Enums.Setting setting)
        {
            Data.Setting x = _settingsStore.Get(setting.ToString());

            if (x == null) throw new Exception("Setting Not Found");

            if (x.Type != "intarray") throw new Exception("Setting is not an int array");

            try{
                // Value is comma-separated: "1,2,3" gives [1,2,3]. An empty Value, "1,,2" or a
                // null Value all fail inside the try and come back as the single wrapped
                // exception.
                return x.Value.Split( ',' ).Select( o => int.Parse(o) ).ToArray();
            }
            catch{
                throw new Exception("Setting could not be parsed as an int array");
            }
        }

        public async Task<bool> UpdateBoolSetting(EvdaFen.SelfServe.Core.Enums.Setting setting, bool value)
        {
            // value.ToString() writes "True" or "False", which the bool getter reads back.
            var newSetting = new Data.Setting( setting.ToString(), value.ToString(), "bool" );

            string url = _appConfiguration.SettingsPutUrl();
            bool success = await _clientWrapper.PutAsync(url, newSetting);
            // If the PUT fails, the cached value stays as it was.
            if ( success ) _settingsStore.Store(new[] { newSetting });

            return success;
        }

        private async Task<IEnumerable<Setting>> GetSettingsFromApiAsync()
        {
            string methodId = $"{ClassName}.[GetSettingsFromApiAsync]";
            _logger.LogDebug(methodId + $" Refreshing [{typeof(IEnumerable<Setting>).Name}] from API");

            List<Setting> result = new List<Setting>();
            string url = _appConfiguration.SettingsGetUrl();
            IList<DTOs.Setting> apiResult = await _clientWrapper.GetDataAsync<IList<DTOs.Setting>>(url, true, "UserToken");

            if (apiResult == null)
            {
                _logger.LogWarning(methodId + $" difficulty reading Settings from API, returning null");
                // Null tells GetSettingsAsync that the read failed, and the store is left as it
                // was.
                result = null;
            }
            else if (apiResult.Count<=0)
            {
                // An empty API reply clears the store and returns an empty list, not null, so
                // Refresh returns no settings rather than the cached ones.
                _logger.LogDebug(methodId + $" no Settings returned from API");
                
                // Ensure we have no stale data
                _settingsStore.RemoveAll();
            }
            else
            {
                // The store is cleared before the new list is written, so settings that the API no
                // longer returns are dropped.
                _settingsStore.RemoveAll();
                result = apiResult.Select(x => new Setting(x.Name, x.Value, x.Type)).ToList();
                _settingsStore.Store(result);
            }
            return result;
        }
    }
}
