using EvdaFen.SelfServe.App.Pages;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// Sets up the page director of the returns page's step view.
    /// </summary>
    public partial class ReturnsPage : ExtendedContentPage<ReturnsPageViewModel>
    {
        private PageInformation PageInformation => new PageInformation(ViewModel);

        private void InitializePageDirectorFor(ref ReturnsPageDirector pageDirector)
        {
            pageDirector.Initialize();
        }
    }
}
