using System.Collections.Generic;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// Drives the returns page's step view: for the first step that applies it sets the progress,
    /// header, sub header (the return site), body text, and the action and exit buttons. The
    /// returns steps offer no help, image or extra action content, so those stay hidden. With no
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
        private readonly List<ReturnsPageStep> _steps = new List<ReturnsPageStep>();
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
        /// Starts with no step shown and no help, until transitions are added.
        /// </summary>
        public void Initialize()
        {
            _steps.Clear();
            _helpButton.IsVisible = false;
            _image.IsVisible = false;
            _contentActionContent.IsVisible = false;
            _pageStateDetector.Detected(-1);
        }

        /// <summary>
        /// Takes the director's steps and follows its changes, then shows the step that applies.
        /// </summary>
        public void AddTransitionsFor(ref ReturnsBarcodeRewindDirector transitions)
        {
            _transitions = transitions;
            _steps.AddRange(transitions.Steps);
            transitions.Changed += (s, e) => Show();
            Show();
        }

        public void Show()
        {
            var index = _steps.FindIndex(x => x.Applies());
            _pageStateDetector.Detected(index);
            if (index < 0)
            {
                return;
            }

            var step = _steps[index];
            _progressBar.Progress = step.Progress;
            _headerLabel.Text = step.Header;
            _subHeaderLabel.Text = _transitions?.SubHeader;
            _contentBody.Children.Clear();
            _contentBody.Children.Add(new Label { Text = step.Body });
            _actionButton.Text = step.ActionText;
            _actionButton.Command = step.ActionCommand;
            _exitButton.Text = step.ExitText;
            _exitButton.Command = step.ExitCommand;
        }
    }
}
