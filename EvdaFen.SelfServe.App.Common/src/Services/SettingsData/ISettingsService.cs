/*
 * Reads app settings as bool, int, string or int array, and each type has an overload that takes a
 * default value. The full list loads asynchronously, cached by default, and bool settings alone
 * can be updated, asynchronously.
 */
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.Core.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvdaFen.SelfServe.App.Common.Services.SettingsData
{
    public interface ISettingsService
    {
        /// <summary>
        /// The return type is qualified as Data.Setting to keep it apart from the Setting key type
        /// the other methods take.
        /// </summary>
        Task<IEnumerable<Data.Setting>> GetSettingsAsync(AccessStrategy accessStrategy = AccessStrategy.Cached);

        bool GetBoolSetting(Setting setting);

        bool GetBoolSetting(Setting setting, bool defaultValue);

        int GetIntSetting(Setting setting);

        int GetIntSetting(Setting setting, int defaultValue);

        string GetStringSetting(Setting setting);

        string GetStringSetting(Setting setting, string defaultValue);

        Task<bool> UpdateBoolSetting(Setting setting, bool value);

        int[] GetIntArraySetting(Setting setting);

        int[] GetIntArraySetting(Setting setting, int[] defaultValue);
    }
}
