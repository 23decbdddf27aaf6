/*
 * Flyout counterpart of the content page base. The constructor resolves T from App.Container,
 * initializes it with initData, and sets the blueShade background, an empty back-button title and
 * the iOS safe area. OnAppearing and OnDisappearing forward to the view model in BindingContext
 * and add or remove the App.NotifyUser alert handler. A binding-context change binds the
 * navigation bar colour to the blueShade resource.
 */
using System.Reflection;
using Autofac;
using EvdaFen.SelfServe.App.Common.Logging;
using EvdaFen.SelfServe.App.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

using Application = Xamarin.Forms.Application;
using FlyoutPage = Xamarin.Forms.FlyoutPage;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace EvdaFen.SelfServe.App.Pages
{
    public class ExtendedFlyoutPage<T> : FlyoutPage where T : ViewModelBase
    {
        public T ViewModel { get; set; }
        public ILogger Logger => App.Logger;

        protected ExtendedFlyoutPage(object initData)
        {
            // MethodBase.GetCurrentMethod supplies the member name at run time; in the constructor
            // it reads .ctor.
            Logger.LogDebug("ExtendedContentPage." + MethodBase.GetCurrentMethod().Name);
            NavigationPage.SetBackButtonTitle(this, "");

            ViewModel = App.Container.Resolve<T>();
            ViewModel.Init(initData);
            // The background is set after the view model is initialized, and the cast throws if
            // blueShade is not a Color.
            BackgroundColor = (Color)Application.Current.Resources["blueShade"];

            // Set iOS safe area for this page
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        protected ExtendedFlyoutPage() : this(null)
        {
        }

        protected override void OnAppearing()
        {
            Logger.LogDebug("ExtendedContentPage." + MethodBase.GetCurrentMethod().Name);

            base.OnAppearing();
            ((ViewModelBase)BindingContext).OnAppearing();

            App.NotifyUser += OnNotifyUser;
        }

        protected override void OnBindingContextChanged()
        {
            Logger.LogDebug("ExtendedContentPage." + MethodBase.GetCurrentMethod().Name);

            base.OnBindingContextChanged();
            // SetDynamicResource keeps the bar colour tied to the blueShade key, so replacing that
            // resource later updates the bar without another call.
            SetDynamicResource(NavigationPage.BarBackgroundColorProperty, "blueShade");
        }

        protected override void OnDisappearing()
        {
            Logger.LogDebug("ExtendedContentPage." + MethodBase.GetCurrentMethod().Name);

            base.OnDisappearing();

            // Removing the handler pairs with the subscription in OnAppearing, so each appearance
            // leaves only one alert handler attached.
            App.NotifyUser -= OnNotifyUser;

            ((ViewModelBase)BindingContext).OnDisappearing();
        }

        protected void OnNotifyUser(object sender, string e)
        {
            DisplayAlert(global::EvdaFen.SelfServe.App.Resources.ApplicationTitle, e, global::EvdaFen.SelfServe.App.Resources.Common_OK);
        }
    }
}
