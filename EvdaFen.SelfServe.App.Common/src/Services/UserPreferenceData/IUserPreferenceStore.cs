using EvdaFen.SelfServe.App.Common.Data;

namespace EvdaFen.SelfServe.App.Common.Services.UserPreferenceData
{
    /// <summary>
    /// User preferences kept by name.
    /// </summary>
    public interface IUserPreferenceStore : IBaseSQLiteStore<UserPreference>
    {
    }
}
