/*
 * Wraps page navigation: pushing, popping, removing and resetting pages on the stack, pushing and
 * popping modals, and Shell flyout controls. Several operations come in both a void form and a
 * Task form. Only the Task forms can be awaited, so code that must run after a transition needs
 * those.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Services
{
    public interface INavigationService
    {
        Page MainPage { get; set; }
        Page CurrentPage { get; }
        /// <summary>
        /// The new() constraint lets the implementation create the page itself; a page that needs
        /// constructor arguments goes through the Page overload instead.
        /// </summary>
        void Display<T>() where T : Page, new();
        void Display(Page nextPage);
        void DisplayAndRemovePrevious(Page nextPage);
        void DisplayReset<T>() where T : Page, new();
        void Pop();
        Task PopAsync();
        Task PopAsync(bool animated);
        void PopToRoot();
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        void PopToRootAndDisplay<T>() where T : Page, new();
        void PopToRootAndDisplay(Page nextPage);
        Task PopModalAsync(bool animated = true);
        void Remove(Page page);
        void RemovePreviousPage();
        void PushModal(Page page, bool animated = true);
        Task PushAsync(Page page);
        void RemovePreviousPages();
        Task PopAllModalsAsync(bool animated = true);
        Task PopAllButFirstModalsAsync(bool animated = true);
        bool CurrentPageHasModals();
        Task ShellPushPageAsync(Page nextPage);
        void ToggleFlyoutState(bool presented);
        void BurgerVisibility(bool visible);
        Task ShellClosePageAsync();
    }
}
