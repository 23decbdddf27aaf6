/*
 * Declares an empty Xamarin.Forms view with no content or behavior.
 */
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.TestCard
{
    public class ScreenDetails : View
    {
        public ScreenDetails()
        {
        }
    }
}
