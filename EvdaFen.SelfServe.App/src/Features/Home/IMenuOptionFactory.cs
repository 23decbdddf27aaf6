using EvdaFen.SelfServe.App.Core.Menus;

namespace EvdaFen.SelfServe.App.Features.Home
{
    /// <summary>
    /// Builds the options of one menu, in the order they are shown.
    /// </summary>
    public interface IMenuOptionFactory
    {
        MenuOption[] BuildOptions();
    }
}
