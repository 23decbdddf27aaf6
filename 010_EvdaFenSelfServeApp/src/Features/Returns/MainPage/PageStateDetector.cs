using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// Keeps the step the page is on and shows the step view only while there is one; step -1
    /// means none.
    /// </summary>
    public class PageStateDetector
    {
        private readonly StackLayout _steps;

        public PageStateDetector(ref StackLayout steps)
        {
            _steps = steps;
        }

        public int CurrentStep { get; private set; } = -1;

        public void Detected(int step)
        {
            CurrentStep = step;
            _steps.IsVisible = step >= 0;
        }
    }
}
