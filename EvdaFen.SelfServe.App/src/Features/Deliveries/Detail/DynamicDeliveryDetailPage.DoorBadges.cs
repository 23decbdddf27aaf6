/*
 * Builds the door number badge template, a label bound to each item inside a styled frame; each
 * read of the property creates a new template, and styles come from the page's resources, then the
 * application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.App.Common;
using Autofac;

namespace EvdaFen.SelfServe.App.Features.Deliveries.Detail
{
    /// <summary>
    /// Displays a page with a dynamic delivery's information displayed
    /// </summary>
    public partial class DynamicDeliveryDetailPage : ExtendedContentPage<DynamicDeliveryDetailViewModel>
    {
        /// <summary>
        /// Template showing a door number inside a badge
        /// </summary>
        private DataTemplate DoorNumberTemplate => new DataTemplate(() =>
        {
            var label = new Label { Style = FindStyle("DoorNumberBadgeLabel") };
            // The "." path binds to the item itself, so each door number is shown as the label's
            // text.
            label.SetBinding(Label.TextProperty, ".");

            return new Frame
            {
                Style = FindStyle("DoorNumberBadge"),
                Content = label
            };
        });

        private Style FindStyle(string key)
        {
            // Page resources are checked first, so a page style overrides an application style
            // with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as Style;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;

            // With no match in either place, null is returned and no explicit style is set.
            return null;
        }
    }
}
