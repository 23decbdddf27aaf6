using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Controls.ToolBar
{
    /// <summary>
    /// Toolbar item that starts a refresh of the app's data on the user's request.
    /// </summary>
    public class RefreshButton : ToolbarItem
    {
        private static string ClassName => "[RefreshButton]";

        public RefreshButton()
        {
            Text = global::EvdaFen.SelfServe.App.Resources.Toolbar_Refresh;
            Order = ToolbarItemOrder.Primary;
            Command = new Command(() =>
            {
                var methodId = ClassName + ".[Command]";
                App.Logger.LogDebug($"{methodId} Refresh requested by the user");

                App.DoRefreshConfig(true);
            });
        }
    }
}
