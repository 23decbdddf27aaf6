/*
 * Swaps the app-wide theme by replacing every merged resource dictionary of the current
 * application with one theme dictionary. Clearing first ensures only one theme's resources are
 * active.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Themes
{
    public class ThemeManager
    {
        public enum Themes
        {
            Legacy,
            Light,
        }

        public static void ChangeTheme(Themes theme)
        {
            ICollection<ResourceDictionary> mergedDictionaries = Application.Current.Resources.MergedDictionaries;
            // If there are no merged dictionaries, nothing changes.
            if (mergedDictionaries != null)
            {
                mergedDictionaries.Clear();
                switch (theme)
                {
                    case Themes.Legacy:
                        mergedDictionaries.Add(new LegacyTheme());
                        break;
                    case Themes.Light:
                        mergedDictionaries.Add(new LightTheme());
                        break;
                    // An undefined enum value, such as (Themes)5, falls back to the legacy theme.
                    default:
                        mergedDictionaries.Add(new LegacyTheme());
                        break;
                }
            }
        }
    }
}
