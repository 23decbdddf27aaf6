/*
 * Builds a template that shows each door number as a Label bound to the item itself inside a
 * Frame, with styles looked up by key in the page's resources, then the application's.
 */
using EvdaFen.SelfServe.App.Features.OTA;
using EvdaFen.SelfServe.App.Pages;
using EvdaFen.SelfServe.Core;
using Humanizer;
using MvvmHelpers.Commands;
using Xamarin.Forms;
using Button = Xamarin.Forms.Button;

namespace EvdaFen.SelfServe.App.Features.OTA
{
    public partial class DeliveryDetailsFoundPage
            : ExtendedContentPage<DeliveryDetailsFoundPageViewModel>
    {
        private DataTemplate CreateDoorNumberBadgeTemplate()
        {
            // The factory runs for each displayed item, so every badge gets its own Frame and
            // Label.
            return new DataTemplate(() =>
            {
                var doorNumberFrame = new Frame
                {
                    Style = FindStyle("DoorNumberBadge")
                };

                var doorNumberLabel = new Label();
                doorNumberLabel.SetBinding(Label.TextProperty, ".");
                doorNumberLabel.Style = FindStyle("DoorNumberBadgeLabel");

                doorNumberFrame.Content = doorNumberLabel;
                return doorNumberFrame;
            });
        }

        private Style FindStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value as Style;
            }

            // Checked only when the page lacks the key; a page value that isn't a Style yields
            // null rather than falling through.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            return null;
        }
    }
}
