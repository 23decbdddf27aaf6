using System.Resources;

namespace EvdaFen.SelfServe.App.Localization
{
    /// <summary>
    /// The app's string resources under the name the localization users give them; the strings
    /// themselves are the ones of the generated EvdaFen.SelfServe.App.Resources class.
    /// </summary>
    public static class AppResources
    {
        public static ResourceManager ResourceManager => global::EvdaFen.SelfServe.App.Resources.ResourceManager;
    }
}
