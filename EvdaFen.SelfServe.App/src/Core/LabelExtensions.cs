/*
 * Fluent Xamarin.Forms label helpers that return the same label so calls chain. HideIfEmpty reads
 * the current Text, so call it after SetText; text of only spaces hides the label.
 */
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Core
{
    public static class LabelExtensions
    {
        public static Label SetText(this Label label, string text)
        {
            label.Text = text;

            return label;
        }

        public static Label HideIfEmpty(this Label label)
        {
            label.IsVisible = label.Text != null && label.Text.Trim().Length > 0;
            return label;
        }
    }
}
