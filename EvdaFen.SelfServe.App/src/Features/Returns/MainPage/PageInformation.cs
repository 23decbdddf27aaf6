namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// What a page director needs to know of the returns page: the view model behind it.
    /// </summary>
    public class PageInformation
    {
        public PageInformation(ReturnsPageViewModel associatedViewModel)
        {
            AssociatedViewModel = associatedViewModel;
        }

        public ReturnsPageViewModel AssociatedViewModel { get; }
    }
}
