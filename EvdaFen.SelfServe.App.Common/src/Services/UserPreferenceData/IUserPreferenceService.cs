/*
 * Stores and reads whether the user has a collection code; storing returns an int.
 */
namespace EvdaFen.SelfServe.App.Common.Services.UserPreferenceData
{
    public interface IUserPreferenceService
    {
        int StoreHasCollectionCode(bool value);

        bool GetHasCollectionCode();
    }
}
