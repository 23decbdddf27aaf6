/*
 * Sets up a loading page, optionally from a supplied ContentPage, and shows or hides it.
 */
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Services
{
    public interface ILoadingPageService
    {
        void InitLoadingPage(ContentPage loadingIndicatorPage = null);
        void ShowLoadingPage();
        void HideLoadingPage();
    }
}
