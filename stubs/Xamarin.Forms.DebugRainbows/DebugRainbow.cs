// Stand-in for Xamarin.Forms.DebugRainbows (not served): a layout debugging aid that paints each
// element of a page in its own colour, so that the bounds of every view show.
using System;
using Xamarin.Forms;

namespace Xamarin.Forms.DebugRainbows.Platforms.Shared
{
    /// <summary>
    /// The IsDebug attached property: set to true on a page or view, it gives every element below
    /// it, now and added later, a random background colour.
    /// </summary>
    public static class DebugRainbow
    {
        private static readonly Random Colours = new Random();

        public static readonly BindableProperty IsDebugProperty =
            BindableProperty.CreateAttached("IsDebug", typeof(bool), typeof(DebugRainbow), false, propertyChanged: OnIsDebugChanged);

        public static void SetIsDebug(BindableObject bindable, bool value)
        {
            bindable.SetValue(IsDebugProperty, value);
        }

        private static void OnIsDebugChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is Element element))
            {
                return;
            }

            if ((bool)newValue)
            {
                element.DescendantAdded += OnDescendantAdded;
                foreach (var descendant in element.Descendants())
                {
                    Paint(descendant);
                }
            }
            else
            {
                element.DescendantAdded -= OnDescendantAdded;
            }
        }

        private static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            Paint(e.Element);
        }

        private static void Paint(Element element)
        {
            if (element is VisualElement visual && !(element is Page))
            {
                visual.BackgroundColor = Color.FromRgb(Colours.Next(256), Colours.Next(256), Colours.Next(256));
            }
        }
    }
}
