using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Services;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;


namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// Returns screen page; its data and actions come from ReturnsPageViewModel through the
    /// base page. Its constructor is in ReturnsPage.Constructor.cs and its list rows in
    /// ReturnsPage.ItemCell.cs.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnsPage : ExtendedContentPage<ReturnsPageViewModel>
    {
    }
}
