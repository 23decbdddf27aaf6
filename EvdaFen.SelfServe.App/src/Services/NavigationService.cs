/*
 * Wraps Xamarin.Forms navigation for the app. Most members act on the INavigation of
 * Application.Current.MainPage, while the Shell region acts on Shell.Current instead. Push methods
 * report the page's type name to the analytics adapter before navigating. The void methods hand
 * the work to the main-thread service and don't return the navigation task, so callers can't await
 * them. Every push and pop passes _animationsOn, which the constructor sets to false and no member
 * here changes. Several methods pair a push with RemovePreviousPage or RemovePreviousPages to trim
 * the back stack once the new page is on it.
 */
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Services
{
    public class NavigationService : INavigationService
    {
        private readonly IMainThreadService _mainThreadService;
        private readonly IAnalyticsAdapter _analyticsAdapter;
        private bool _animationsOn;

        public NavigationService(IMainThreadService mainThreadService, IAnalyticsAdapter analyticsAdapter)
        {
            _mainThreadService = mainThreadService;
            _analyticsAdapter = analyticsAdapter;
            _animationsOn = false;
        }

        public Page MainPage
        {
            get { return Application.Current.MainPage; }
            set { Application.Current.MainPage = value; }
        }

        /// <summary>
        /// Uses the Shell's current page when a Shell is active. Otherwise it returns the top of
        /// MainPage only when MainPage is a NavigationPage, and null for any other MainPage type.
        /// </summary>
        public Page CurrentPage
        {
            get
            {
                if (Shell.Current != null)
                {
                    return Shell.Current.CurrentPage;
                }
                else
                {
                    return (Application.Current.MainPage as NavigationPage)?.CurrentPage;
                }
            }
        }

        /// <summary>
        /// T needs a parameterless constructor. The page is created on the calling thread, and only
        /// the push is moved to the main thread.
        /// </summary>
        public void Display<T>() where T : Page, new()
        {
            var page = new T();

            _analyticsAdapter.TrackPageAccessed(page.GetType().Name);

            _mainThreadService.RunOnMainThread(() =>
            {
                MainPage.Navigation.PushAsync(page, _animationsOn);
            });
        }

        public void Display(Page nextPage)
        {
            _analyticsAdapter.TrackPageAccessed(nextPage.GetType().Name);

            _mainThreadService.RunOnMainThread(() =>
            {
                MainPage.Navigation.PushAsync(nextPage, _animationsOn);
            });
        }

        /// <summary>
        /// Pushes the new page and then drops the page that was showing before it, so going back
        /// skips that page. RemovePreviousPage keeps it if it is a home or help page.
        /// </summary>
        public void DisplayAndRemovePrevious(Page nextPage)
        {
            _analyticsAdapter.TrackPageAccessed(nextPage.GetType().Name);

            _mainThreadService.RunOnMainThread(() =>
            {
                MainPage.Navigation.PushAsync(nextPage, _animationsOn);
                RemovePreviousPage();
            });
        }

        #region Shell Specific

        /// <summary>
        /// Closes the flyout menu, then pushes onto the Shell's own navigation stack rather than
        /// MainPage's.
        /// </summary>
        public async Task ShellPushPageAsync(Page nextPage)
        {
            Shell.Current.FlyoutIsPresented = false;
            await Shell.Current.Navigation.PushAsync(nextPage);
        }

        public async Task ShellClosePageAsync()
        {
            await Shell.Current.Navigation.PopAsync();
        }

        /// <summary>
        /// True sets the flyout behaviour to Flyout. False sets it to Disabled, so the flyout can't
        /// be opened.
        /// </summary>
        public void BurgerVisibility(bool visible)
        {
            if (visible)
            {
                Shell.Current.FlyoutBehavior = FlyoutBehavior.Flyout;
            }
            else
            {
                Shell.Current.FlyoutBehavior = FlyoutBehavior.Disabled;
            }
        }

        public void ToggleFlyoutState(bool presented)
        {
            Shell.Current.FlyoutIsPresented = presented;
        }

        #endregion

        /// <summary>
        /// Replaces the whole MainPage with a new NavigationPage rooted at a fresh T, which
        /// discards the old back stack. No analytics event is recorded here.
        /// </summary>
        public void DisplayReset<T>() where T : Page, new()
        {
            _mainThreadService.RunOnMainThread(() =>
            {
                Page resetPage = new T();
                MainPage = new NavigationPage(resetPage);
            });
        }

        public void Pop()
        {
            _mainThreadService.RunOnMainThread(() =>
            {
                MainPage.Navigation.PopAsync(_animationsOn);
            });
        }

        public async Task PopAsync()
        {
            await MainPage.Navigation.PopAsync(_animationsOn);
        }

        public async Task PopAsync(bool animated)
        {
            await MainPage.Navigation.PopAsync(_animationsOn);
        }

        /// <summary>
        /// The modal count is checked first, so calling this with no modals open does nothing.
        /// </summary>
        public async Task PopModalAsync(bool animated = true)
        {
            if (MainPage.Navigation.ModalStack.Count > 0)
            {
                await MainPage.Navigation.PopModalAsync(_animationsOn);
            }
        }

        public void PopToRoot()
        {
            _mainThreadService.RunOnMainThread(() =>
            {
                MainPage.Navigation.PopToRootAsync(_animationsOn);
            });
        }

        /// <summary>
        /// Awaits the push before trimming, so the new page is on the stack when
        /// RemovePreviousPages runs. Example: a stack of [Root, A, B] becomes [Root, A, B, T] after
        /// the push and [Root, T] after the trim.
        /// </summary>
        public void PopToRootAndDisplay<T>() where T : Page, new()
        {
            _mainThreadService.RunOnMainThread(async () =>
            {
                Page newPage = new T();
                await MainPage.Navigation.PushAsync(newPage, _animationsOn);

                RemovePreviousPages();
            });
        }

        public void PopToRootAndDisplay(Page nextPage)
        {
            _mainThreadService.RunOnMainThread(async () =>
            {
                await MainPage.Navigation.PushAsync(nextPage, _animationsOn);

                RemovePreviousPages();
            });
        }

        /// <summary>
        /// Keeps only the root and CurrentPage. It returns without change when the stack is null,
        /// when the stack has no root, or when CurrentPage is null.
        /// </summary>
        public void RemovePreviousPages()
        {
            if (MainPage.Navigation != null && MainPage.Navigation.NavigationStack == null)
            {
                return;
            }

            var root = MainPage.Navigation.NavigationStack.FirstOrDefault();
            if (CurrentPage == null || root == null)
            {
                return;
            }

            // The stack is copied with ToList first because RemovePage changes NavigationStack
            // during the loop.
            MainPage.Navigation.NavigationStack.ToList()
                .ForEach(p =>
                {
                    if (p != CurrentPage && p != root)
                    {
                        MainPage.Navigation.RemovePage(p);
                    }
                });
        }

        public void RemovePreviousPage()
        {
            if (MainPage.Navigation != null && MainPage.Navigation.NavigationStack == null)
            {
                return;
            }

            // Example: a stack of four pages gives size 4, so index 2, the page just under the
            // top, is the candidate for removal. With fewer than two pages there is nothing under
            // the top.
            var size = MainPage.Navigation.NavigationStack.Count;
            if (size < 2)
            {
                return;
            }

            var penultimate = size - 2;
            var page = MainPage.Navigation.NavigationStack[penultimate];
            // HomePage and HelpSupportMenu are never removed here, so they stay reachable by going
            // back.
            var disallowed = 
                page is Features.Home.HomePage ||
                page is Features.Home.HelpSupportMenu;
            if (page != null && !disallowed)
            {
                MainPage.Navigation.RemovePage(page);
            }
        }

        public async Task PopAllModalsAsync(bool animated = true)
        {
            // Iterates a snapshot and pops once for each modal open at the start. Each pop goes
            // through PopModalAsync, which does nothing once the stack is empty.
            foreach (var m in MainPage.Navigation.ModalStack.ToList())
            {
                await PopModalAsync(_animationsOn);
            }
        }

        public async Task PopAllButFirstModalsAsync(bool animated = true)
        {
            // The count is read once. With three modals open the loop pops twice and leaves the
            // bottom modal; with zero or one modal it pops nothing.
            for (var modalStackSize = MainPage.Navigation.ModalStack.Count;
                modalStackSize > 1;
                modalStackSize--)
            {
                await PopModalAsync(_animationsOn);
            }
        }

        public async Task PopToRootAsync()
        {
            await MainPage.Navigation.PopToRootAsync(_animationsOn);
        }

        public async Task PopToRootAsync(bool animated)
        {
            await MainPage.Navigation.PopToRootAsync(_animationsOn);
        }

        public void Remove(Page page)
        {
            MainPage.Navigation.RemovePage(page);
        }

        public void PushModal(Page page, bool animated = true)
        {
            _mainThreadService.RunOnMainThread(() =>
            {
                MainPage.Navigation.PushModalAsync(page, _animationsOn);
            });
        }

        /// <summary>
        /// Unlike Display, this runs on the caller's thread and returns the push task so it can be
        /// awaited.
        /// </summary>
        [Obsolete("Use Display() instead")]
        public async Task PushAsync(Page page)
        {
            _analyticsAdapter.TrackPageAccessed(page.GetType().Name);

            await MainPage.Navigation.PushAsync(page, _animationsOn);
        }

        /// <summary>
        /// Reads the modal stack through CurrentPage, so CurrentPage must be non-null.
        /// </summary>
        public bool CurrentPageHasModals()
        {
            return CurrentPage.Navigation.ModalStack.Any();
        }
    }
}
