using EvdaFen.SelfServe.App.Common.Data;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services.UserPreferenceData;

namespace EvdaFen.SelfServe.App.Services
{
    /// <summary>
    /// The user's preferences, one stored row per preference name.
    /// </summary>
    public class UserPreferenceService : IUserPreferenceService
    {
        private const string HasCollectionCode = "HasCollectionCode";

        private readonly IUserPreferenceStore _userPreferenceStore;
        private readonly ILogger _logger;

        private static string ClassName => "[UserPreferenceService]";

        public UserPreferenceService(IUserPreferenceStore userPreferenceStore, ILogger logger)
        {
            _userPreferenceStore = userPreferenceStore;
            _logger = logger;
        }

        public int StoreHasCollectionCode(bool value)
        {
            var methodId = $"{ClassName}.[StoreHasCollectionCode]";
            _logger.LogDebug($"{methodId} {value}");

            // Stored as bool.ToString text ("True" or "False"), which GetHasCollectionCode parses
            // back.
            return _userPreferenceStore.Store(new UserPreference(HasCollectionCode, value.ToString()));
        }

        /// <summary>
        /// False until the user has said they have a collection code.
        /// </summary>
        public bool GetHasCollectionCode()
        {
            var preference = _userPreferenceStore.Get(HasCollectionCode);

            // A missing row or a value that doesn't parse as a bool reads as false.
            return preference != null && bool.TryParse(preference.Value, out var value) && value;
        }
    }
}
