namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// The words a page director shows: each key is looked up in the app's string resources, for
    /// the current culture, and a key with no entry is shown as it is.
    /// </summary>
    public class DefaultLexicon
    {
        public string Lookup(string key)
        {
            return global::EvdaFen.SelfServe.App.Resources.ResourceManager.GetString(key, global::EvdaFen.SelfServe.App.Resources.Culture) ?? key;
        }
    }
}
