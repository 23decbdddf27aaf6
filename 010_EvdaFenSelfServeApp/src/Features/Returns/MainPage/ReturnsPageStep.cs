using System;
using System.Windows.Input;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// One step of the returns page as the director shows it: when it applies, how far along the
    /// return is, its texts, and the action and exit buttons with their commands.
    /// </summary>
    public class ReturnsPageStep
    {
        public Func<bool> Applies { get; set; }
        public double Progress { get; set; }
        public string Header { get; set; }
        public string SubHeader { get; set; }
        public string Body { get; set; }
        public string ActionText { get; set; }
        public ICommand ActionCommand { get; set; }
        public string ExitText { get; set; }
        public ICommand ExitCommand { get; set; }
    }
}
