/*
 * Assigns a command to the option with the given MenuOptionName and returns the same array so
 * calls chain. With no match the array is left untouched; with more than one match,
 * SingleOrDefault throws InvalidOperationException.
 */
using System.Linq;

namespace EvdaFen.SelfServe.App.Core.Menus
{
    public static class MenuOptionListExtensions
    {
        public static MenuOption[] SetCommand(
            this MenuOption[] menuOptions,
            MenuOptionName menuOptionName,
            System.Windows.Input.ICommand command)
        {
            var menuOption = menuOptions.SingleOrDefault(x => x.MenuOptionName == menuOptionName);

            if (menuOption != null)
            {
                menuOption.Command = command;
            }

            return menuOptions;
        }
    }
}
