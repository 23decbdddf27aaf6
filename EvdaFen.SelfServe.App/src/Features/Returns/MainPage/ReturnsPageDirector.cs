using System.Linq;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// Drives the returns page's step view: for the first step that applies it sets the progress,
    /// header and sub header (the return site). The page itself shows the instructions and the
    /// buttons, so the step view's body, image, action content and buttons stay hidden. With no
    /// step applying, the step view stays hidden.
    /// </summary>
    public class ReturnsPageDirector
    {
        private readonly Image _image;
        private readonly ProgressBar _progressBar;
        private readonly Label _headerLabel;
        private readonly Label _subHeaderLabel;
        private readonly StackLayout _contentBody;
        private readonly ContentView _contentActionContent;
        private readonly Button _actionButton;
        private readonly Button _exitButton;
        private readonly Button _helpButton;
        private readonly PageStateDetector _pageStateDetector;
        private ReturnsBarcodeRewindDirector _transitions;

        public ReturnsPageDirector(Page page,
            Image image,
            ProgressBar progressBar,
            Label headerLabel,
            Label subHeaderLabel,
            StackLayout contentBody,
            ContentView contentActionContent,
            Button actionButton,
            Button exitButton,
            Button helpButton,
            PageStateDetector pageStateDetector)
        {
            _image = image;
            _progressBar = progressBar;
            _headerLabel = headerLabel;
            _subHeaderLabel = subHeaderLabel;
            _contentBody = contentBody;
            _contentActionContent = contentActionContent;
            _actionButton = actionButton;
            _exitButton = exitButton;
            _helpButton = helpButton;
            _pageStateDetector = pageStateDetector;
        }

        /// <summary>
        /// Starts with no step shown, until transitions are added.
        /// </summary>
        public void Initialize()
        {
            _transitions = null;
            _image.IsVisible = false;
            _contentBody.IsVisible = false;
            _contentActionContent.IsVisible = false;
            _actionButton.IsVisible = false;
            _exitButton.IsVisible = false;
            _helpButton.IsVisible = false;
            _pageStateDetector.Detected(-1);
        }

        /// <summary>
        /// Follows the director's steps and their changes, then shows the step that applies.
        /// </summary>
        public void AddTransitionsFor(ref ReturnsBarcodeRewindDirector transitions)
        {
            _transitions = transitions;
            transitions.Changed += (s, e) => Show();
            Show();
        }

        public void Show()
        {
            var step = _transitions?.Steps.FirstOrDefault(x => x.Applies());
            _pageStateDetector.Detected(step == null ? -1 : _transitions.Steps.IndexOf(step));
            if (step == null)
            {
                return;
            }

            _progressBar.Progress = step.Progress;
            _headerLabel.Text = step.Header;
            _subHeaderLabel.Text = _transitions.SubHeader;
        }
    }
}
