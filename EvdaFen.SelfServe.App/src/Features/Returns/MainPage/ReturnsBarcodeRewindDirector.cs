using System.Collections.Generic;
using System.ComponentModel;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// The returns page's steps, read from the scanned barcodes: with none scanned the return is at
    /// its start; with some it is halfway, ready for the locker. Removing the last item rewinds the
    /// page to the first step. Changed raises whenever the view model's scan state changes.
    /// </summary>
    public class ReturnsBarcodeRewindDirector
    {
        private readonly ReturnsPageViewModel _viewModel;

        public ReturnsBarcodeRewindDirector(ReturnsPageViewModel viewModel, DefaultLexicon lexicon)
        {
            _viewModel = viewModel;
            _viewModel.PropertyChanged += ViewModelPropertyChanged;

            Steps = new List<ReturnsPageStep>
            {
                new ReturnsPageStep
                {
                    Applies = () => !_viewModel.ItemsHaveBeenScanned,
                    Progress = 0,
                    Header = lexicon.Lookup("Common_VerifyReturns")
                },
                new ReturnsPageStep
                {
                    Applies = () => _viewModel.ItemsHaveBeenScanned,
                    Progress = 0.5,
                    Header = lexicon.Lookup("Common_VerifyReturns")
                }
            };
        }

        public event System.EventHandler Changed;

        public IList<ReturnsPageStep> Steps { get; }

        public string SubHeader => _viewModel.ReturnSiteDisplayName;

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ReturnsPageViewModel.ItemsHaveBeenScanned) ||
                e.PropertyName == nameof(ReturnsPageViewModel.ReturnSiteDisplayName))
            {
                Changed?.Invoke(this, System.EventArgs.Empty);
            }
        }
    }
}
