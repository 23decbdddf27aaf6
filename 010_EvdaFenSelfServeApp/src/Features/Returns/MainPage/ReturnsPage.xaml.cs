using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Services;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;


namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    /// <summary>
    /// Returns screen page; its data and actions come from ReturnsPageViewModel through the
    /// base page. Its constructor is in ReturnsPage.3.xaml.cs and its list rows in
    /// ReturnsPage.4.xaml.cs.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnsPage : ExtendedContentPage<ReturnsPageViewModel>
    {
    }
}
