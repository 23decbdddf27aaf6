/*
 * Reacts to config-retrieval events by copying the retrieved user info and company configuration
 * onto the shared App.Controller, recording analytics and choosing the page to show.
 * HandleAppDataUpdated runs first and handles the unauthenticated state itself. It passes every
 * other state to HandleResult, which navigates by that state and by whether a sign-in page is on
 * top. HandleUserSignedOut goes back to the sign-in page.
 */
using System;
using Autofac;
using EvdaFen.SelfServe.App.Common.Enums;
using EvdaFen.SelfServe.App.Common.Services.Analytics;
using EvdaFen.SelfServe.App.Core;
using EvdaFen.SelfServe.App.Features.Home;
using EvdaFen.SelfServe.App.Tasks.RetrieveConfig;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App
{
    public class ActionsOnEvents
    {
        private static string ClassName => "[ActionsOnEvents]";

        public static void HandleAppDataUpdated(object sender, ConfigRetrievedEventArgs e)
        {
            var method = ClassName + ".[HandleAppDataUpdated]";
            App.Logger.LogDebug(method);

            var configRetrievalResult = e.ConfigRetrievalResult;

            // UserInfo is assigned even when null, so a result without a user clears the previous
            // one; the analytics call fires only for a non-null user.
            App.Controller.UserInfo = configRetrievalResult.UserInfo;
            if (configRetrievalResult.UserInfo != null)
            {
                App.Container.Resolve<IAnalyticsAdapter>().TrackAppDataUpdated();
            }
            App.Controller.FieldCompanyConfiguration = configRetrievalResult.FieldCompanyConfig;

            if (configRetrievalResult.DataRetrievalResultState == DataRetrievalResultState.NoSignal)
            {
                App.Container.Resolve<IAnalyticsAdapter>().TrackNoSignalEncounteredDuringRefresh();
            }

            // This check comes before HandleResult, so the sign-in page is shown without the Ok,
            // StaleConfig or Error navigation running.
            if (configRetrievalResult.DataRetrievalResultState == DataRetrievalResultState.UnAuthenticated)
            {
                App.Logger.LogDebug($"{method} Need to show sign in page");
                App.ShowSignInPage();
                return;
            }

            HandleResult(configRetrievalResult);
        }


        private static void HandleResult(ConfigRetrievalResult result)
        {
            var method = ClassName + ".[HandleResult]";
            App.Logger.LogDebug(method);

            // If MainPage is not a NavigationPage, the null-conditional makes onSignInPage false.
            var navigationPage = Application.Current.MainPage as NavigationPage;
            // Either sign-in page (user name or collection code) counts as the sign-in page.
            var onSignInPage = navigationPage?.CurrentPage is Features.SignIn.SignInPage or Features.SignIn.OTASignInPage;
            switch (result.DataRetrievalResultState)
            {
                case DataRetrievalResultState.Ok:
                    // In the Ok state, a sign-in page is first replaced by the refresh-data page,
                    // and then the config refresh starts.
                    if (onSignInPage)
                    {
                        App.ShowRefreshDataPage();
                    }

                    App.DoRefreshConfig(false);

                    break;
                case DataRetrievalResultState.StaleConfig:
                    if (onSignInPage)
                    {
                        App.ShowRefreshDataPage();
                    }

                    // Stale config still leads to the home page rather than to a refresh.
                    App.ShowHomePage();

                    break;
                case DataRetrievalResultState.Error:
                    // In the Error state, the user is notified, signed out with the config-error
                    // reason, then sent back to sign-in.
                    App.DoNotifyUser(Resources.Error_Message_LoadingConfig);
                    App.DoSignOutUser(SignOutType.AutoErrorInConfig);
                    App.ShowSignInPage();
                    break;
                case DataRetrievalResultState.UnAuthenticated:
                    //Already handled in HandleAppDataUpdated
                    break;
            }
        }

        public static void HandleUserSignedOut(object sender, EventArgs e)
        {
            App.ShowSignInPage();
        }
    }
}
