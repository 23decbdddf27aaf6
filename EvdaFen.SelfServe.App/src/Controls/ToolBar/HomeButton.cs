using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Controls.ToolBar
{
    /// <summary>
    /// Toolbar item that takes the user back to the home page.
    /// </summary>
    public class HomeButton : ToolbarItem
    {
        private static string ClassName => "[HomeButton]";

        public HomeButton()
        {
            Text = global::EvdaFen.SelfServe.App.Resources.Toolbar_Home;
            Order = ToolbarItemOrder.Primary;
            Command = new Command(() =>
            {
                var methodId = ClassName + ".[Command]";
                App.Logger.LogDebug($"{methodId} Going to the home page");

                App.ShowHomePage();
            });
        }
    }
}
