/*
 * Base page for content screens. The constructor resolves T from App.Container and passes initData
 * to its Init. It also applies the shared look: the debug rainbow flag from the feature toggles,
 * the blueShade background, an empty back-button title and the iOS safe area. While the page is
 * visible, it forwards OnAppearing and OnDisappearing to the view model held in BindingContext and
 * shows each App.NotifyUser message as an alert. Subclasses call MarkPageReadyForLoad after
 * InitializeComponent so RegisterUIToViewModelFunctionality can wire the created controls.
 */
using Autofac;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.Common.Services;
using EvdaFen.SelfServe.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.DebugRainbows.Platforms.Shared;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace EvdaFen.SelfServe.App.Pages
{
    public class ExtendedContentPage<T> : ContentPage where T : ViewModelBase
    {
        static string ClassName => "[ExtendedContentPage]";
        public T ViewModel { get; set; }
        public ILogger Logger => App.Logger;

        /// <summary>
        /// initData is passed unchanged to the view model's Init; the parameterless constructor
        /// passes null.
        /// </summary>
        protected ExtendedContentPage(object initData)
        {
            string methodName = ClassName + ".[ctor]";
            Logger.LogDebug($"{methodName} Entered method for T {GetType().Name}");

            // Feature toggles are resolved here only to decide whether the debug rainbow overlay
            // is on for this page.
            var fts = App.Container.Resolve<IFeatureToggles>();

            DebugRainbow.SetIsDebug(this, fts.IsRainbowMode);
            // The cast needs the application resources to hold a Color under blueShade; a missing
            // key or another type throws here.
            BackgroundColor = (Color)Application.Current.Resources["blueShade"];
            NavigationPage.SetBackButtonTitle(this, "");

            // The page takes whatever instance the container registration gives for T and
            // initializes it before the page is shown.
            ViewModel = App.Container.Resolve<T>();
            ViewModel.Init(initData);

            // Set iOS safe area for this page
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

        }

        protected ExtendedContentPage() : this(null)
        {

        }

        /// <summary>
        /// Wires the page's named controls to its view model; a page with such wiring overrides
        /// this. It runs from MarkPageReadyForLoad.
        /// </summary>
        public virtual void RegisterUIToViewModelFunctionality()
        {
        }

        /// <summary>
        /// Called once InitializeComponent has created the named controls, so the wiring can use
        /// them.
        /// </summary>
        protected void MarkPageReadyForLoad()
        {
            RegisterUIToViewModelFunctionality();
        }

        protected override void OnAppearing()
        {
            string methodName = ClassName + ".[OnAppearing]";
            Logger.LogDebug($"{methodName} Entered method for T {GetType().Name}");

            // The view model is told after the base handling; the cast throws if BindingContext is
            // null or not a ViewModelBase.
            base.OnAppearing();
            ((ViewModelBase)BindingContext).OnAppearing();

            // Subscribing here and unsubscribing in OnDisappearing keeps one handler while the
            // page is visible, so a message raises a single alert.
            App.NotifyUser += OnNotifyUser;
        }

        protected override void OnBindingContextChanged()
        {
            string methodName = ClassName + ".[OnBindingContextChanged]";
            Logger.LogDebug($"{methodName} Entered method for T {GetType().Name}");

            base.OnBindingContextChanged();
        }
        protected override void OnDisappearing()
        {
            string methodName = ClassName + ".[OnDisappearing]";
            Logger.LogDebug($"{methodName} Entered method for T {GetType().Name}");

            base.OnDisappearing();

            // The handler is removed before the view model is told, so a hidden page raises no
            // more alerts.
            App.NotifyUser -= OnNotifyUser;

            ((ViewModelBase)BindingContext).OnDisappearing();
        }

        protected void OnNotifyUser(object sender, string e)
        {
            // The task from DisplayAlert is not awaited, so the handler returns before the user
            // dismisses the alert.
            DisplayAlert(global::EvdaFen.SelfServe.App.Resources.ApplicationTitle, e, global::EvdaFen.SelfServe.App.Resources.Common_OK);
        }
    }
}
