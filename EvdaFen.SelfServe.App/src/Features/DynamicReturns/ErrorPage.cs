using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Features.DynamicReturns
{
    /// <summary>
    /// Shown when the return flow fails: the error header, a try-again message, and buttons to
    /// search again or cancel. The layout is built in code; the back button is blocked so the user
    /// leaves through one of the two commands.
    /// </summary>
    public class ErrorPage : ExtendedContentPage<ErrorPageViewModel>
    {
        public ErrorPage()
        {
            // The modal header below stands in for the navigation bar; the page title is still
            // bound, so TitleProperty carries it while the bar is hidden.
            NavigationPage.SetHasNavigationBar(this, false);
            this.SetBinding(TitleProperty, nameof(ErrorPageViewModel.PageTitle));

            var modalHeader = new ModalHeaderControl();
            modalHeader.SetBinding(ModalHeaderControl.TitleTextProperty, nameof(ErrorPageViewModel.PageTitle));

            var pageHeader = new PageHeaderControl();
            pageHeader.SetBinding(PageHeaderControl.IconProperty, nameof(ErrorPageViewModel.PageHeaderIcon));
            pageHeader.SetBinding(PageHeaderControl.TitleTextProperty, nameof(ErrorPageViewModel.PageHeaderTitle));

            var message = new Label
            {
                Text = global::EvdaFen.SelfServe.App.Resources.Common_PleaseTryAgainLater,
                Margin = new Thickness(40, 40, 40, 0),
                Style = (Style)Application.Current.Resources["Prompt_Centre"],
                AutomationId = "MessageText"
            };

            var searchAgainButton = new Button
            {
                Text = global::EvdaFen.SelfServe.App.Resources.DynamicReturns_SearchAgain,
                Style = (Style)Application.Current.Resources["pButton"],
                AutomationId = "SearchAgainButton"
            };
            searchAgainButton.SetBinding(Button.CommandProperty, nameof(ErrorPageViewModel.SearchAgainCommand));

            var cancelButton = new Button
            {
                Text = global::EvdaFen.SelfServe.App.Resources.Common_Cancel,
                Style = (Style)Application.Current.Resources["pButton"],
                AutomationId = "CancelButton"
            };
            cancelButton.SetBinding(Button.CommandProperty, nameof(ErrorPageViewModel.CancelCommand));

            // Spacing 0 keeps the headers and message flush. The inner stack's EndAndExpand pushes
            // the two buttons to the bottom, whatever the message length.
            Content = new StackLayout
            {
                Spacing = 0,
                Style = (Style)Application.Current.Resources["DynamicStack"],
                Children =
                {
                    modalHeader,
                    pageHeader,
                    message,
                    new StackLayout
                    {
                        Padding = new Thickness(40, 16),
                        Spacing = 13,
                        VerticalOptions = LayoutOptions.EndAndExpand,
                        Children = { searchAgainButton, cancelButton }
                    }
                }
            };

            // Every binding above resolves against ViewModel only from here on.
            BindingContext = ViewModel;
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so no pop happens. The page is
        /// left through Search again or Cancel only.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
