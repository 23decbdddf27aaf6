using EvdaFen.SelfServe.App.Pages;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// The page director the returns page keeps for its step view.
    /// </summary>
    public partial class ReturnsPage : ExtendedContentPage<ReturnsPageViewModel>
    {
        private ReturnsPageDirector _pageDirector;

        private PageInformation PageInformation => new PageInformation(ViewModel);

        private void InitializePageDirectorFor(ref ReturnsPageDirector pageDirector)
        {
            _pageDirector = pageDirector;
            _pageDirector.Initialize();
        }
    }
}
