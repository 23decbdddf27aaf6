using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// Shows the step view only while the page is on a step; step -1 means none.
    /// </summary>
    public class PageStateDetector
    {
        private readonly StackLayout _steps;

        public PageStateDetector(ref StackLayout steps)
        {
            _steps = steps;
        }

        public void Detected(int step)
        {
            _steps.IsVisible = step >= 0;
        }
    }
}
