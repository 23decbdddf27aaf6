/*
 * Supplies app colors: fixed hex strings for the Android navigation and status bars, plus
 * detail-text colors read from the running application's resources, with hard-coded fallbacks when
 * no application exists.
 */
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App
{
    public class AppColors
    {
        public static readonly string AndroidNavigationBarColor = "#004E9B";
        public static readonly string AndroidStatusBarColor = "#004E9B";

        public static Color AlertDetailTextColor
        {
            get
            {
                // With no current application there are no resources to read, so the fallback
                // below is used.
                if (Application.Current != null)
                {
                    // The resource stored under this key must be a Color for the cast to succeed.
                    return (Color)Application.Current.Resources["MenuOptionAlertDetailTextColor"];
                }

                return Color.Red;
            }
        }

        public static Color NormalDetailTextColor
        {
            get
            {
                if (Application.Current != null)
                {
                    return (Color)Application.Current.Resources["MenuOptionNormalDetailTextColor"];
                }

                return Color.Black;
            }
        }
    }
}
