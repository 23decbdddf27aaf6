/*
 * Menu entry that adds an automation id, a command and a menu state to the base option, plus a
 * detail colour derived from that state. Equality compares image, title, detail, state and
 * automation id, but not Index, Command, DetailColor or MenuOptionName. The hash uses only
 * AutomationId, so any two equal options hash alike.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Core.Menus
{
    public class MenuOption : BaseOption, IEquatable<MenuOption>
    {
        private string _automationId;
        public string AutomationId
        {
            get => _automationId;
            set => SetProperty(ref _automationId, value);
        }

        private ICommand _command;
        public ICommand Command
        {
            get => _command;
            set => SetProperty(ref _command, value);
        }

        private Color _detailColor;
        public Color DetailColor
        {
            get => _detailColor;
            private set => SetProperty(ref _detailColor, value);
        }

        /// <summary>
        /// Plain property without change notification; MenuOptionListExtensions.SetCommand finds
        /// options by it.
        /// </summary>
        public MenuOptionName MenuOptionName { get; set; }

        private MenuState _menuState;
        public MenuState MenuState
        {
            get => _menuState;
            set
            {
                // SetProperty returns true only on an actual change, so the colour is recomputed
                // only then; assigning the same state again does nothing.
                if (SetProperty(ref _menuState, value))
                {
                    SetDetailColor();
                }
            }
        }

        public MenuOption()
        {
            // Needed because a MenuState left at its default never reaches the setter's change
            // branch, so DetailColor would otherwise stay at the default Color value.
            DetailColor = AppColors.NormalDetailTextColor;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact runtime type match, so a subclass instance never equals a plain
            // MenuOption even when all compared fields match.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals(obj as MenuOption);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Under unchecked arithmetic the product wraps to one fixed int, so the result is
                // that constant XORed with AutomationId's hash, or with 0 when it is null.
                const int hashingBase = (int)2166136261;
                const int hashingMultiplier = 16777619;

                return hashingBase * hashingMultiplier ^ (AutomationId?.GetHashCode() ?? 0);
            }
        }

        public bool Equals(MenuOption other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return IsEqual(other);
        }

        /// <summary>
        /// Null-tolerant comparison: two nulls are equal, one null is not, and otherwise the
        /// instance Equals decides.
        /// </summary>
        public static bool Equals(MenuOption a, MenuOption b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (a is null || b is null)
            {
                return false;
            }

            return a.Equals(b);
        }

        private bool IsEqual(MenuOption menuOption)
        {
            return string.Equals(Image, menuOption.Image)
                   && string.Equals(Title, menuOption.Title)
                   && string.Equals(Detail, menuOption.Detail)
                   && MenuState == menuOption.MenuState
                   && string.Equals(AutomationId, menuOption.AutomationId);
        }

        /// <summary>
        /// Loading and any unlisted state use the normal colour; Alert and AttentionRequired get the
        /// alert colour.
        /// </summary>
        private void SetDetailColor()
        {
            switch (MenuState)
            {
                case MenuState.Loading:
                case MenuState.Normal:
                default:
                    DetailColor = AppColors.NormalDetailTextColor;
                    break;
                case MenuState.Alert:
                case MenuState.AttentionRequired:
                    DetailColor = AppColors.AlertDetailTextColor;
                    break;
            }
        }
    }
}
