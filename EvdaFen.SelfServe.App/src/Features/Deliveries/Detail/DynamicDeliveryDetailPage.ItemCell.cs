/*
 * Builds, in code, the list cell that shows one delivery item on the dynamic delivery detail page.
 * Each cell is a two-column grid of translated captions and item values: tracking number,
 * description, reference, door number, and a failure row. The `DeliveredSucessfully` property
 * drives both a row highlight and the failure text's visibility. `FindResource` supplies styles,
 * colours and converters, and `Translate` supplies caption text.
 */
using EvdaFen.SelfServe.App.Pages;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Deliveries.Detail
{
	public partial class DynamicDeliveryDetailPage : ExtendedContentPage<DynamicDeliveryDetailViewModel>
	{
		/// <summary>
		/// Each call returns a new cell. Bindings carry only property paths, so each cell resolves
		/// them against its own binding context, the item it displays.
		/// </summary>
		private ViewCell CreateDeliveryItemCell()
		{
			var cell = new ViewCell();

			// The caption column sizes to its text and the star column takes the remaining width
			// for values. There are five auto rows: four fields and the failure row.
			var grid = new Grid
			{
				BackgroundColor = Color.Transparent,
				Padding = new Thickness(0, 10, 0, 10),
				ColumnSpacing = 10,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Star }
				},
				RowDefinitions =
				{
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto }
				}
			};

			// Paints the whole grid with `rowHighlight` when `DeliveredSucessfully` matches
			// "False". The path must match the item's property name as spelled here, or the
			// binding resolves nothing.
			var failedTrigger = new DataTrigger(typeof(Grid))
			{
				Binding = new Binding("DeliveredSucessfully"),
				Value = "False"
			};
			failedTrigger.Setters.Add(new Setter
			{
				Property = VisualElement.BackgroundColorProperty,
				Value = FindResource("rowHighlight")
			});
			grid.Triggers.Add(failedTrigger);

			var trackingNumberCaption = new Label { Text = Translate("DynamicDeliveryItem_TrackingNumber") };
			Grid.SetRow(trackingNumberCaption, 0);
			Grid.SetColumn(trackingNumberCaption, 0);
			// `FindResource` returns `object`, so this cast throws if the key maps to something
			// other than a `Style`.
			trackingNumberCaption.Style = (Style)FindResource("gridLabelBold");
			grid.Children.Add(trackingNumberCaption);

			var trackingNumberValue = new Label();
			trackingNumberValue.SetBinding(Label.TextProperty, new Binding("TrackingNumber"));
			Grid.SetRow(trackingNumberValue, 0);
			Grid.SetColumn(trackingNumberValue, 1);
			trackingNumberValue.Style = (Style)FindResource("gridValueDark");
			grid.Children.Add(trackingNumberValue);

			var descriptionCaption = new Label { Text = Translate("DynamicDeliveryItem_Description") };
			Grid.SetRow(descriptionCaption, 1);
			Grid.SetColumn(descriptionCaption, 0);
			descriptionCaption.Style = (Style)FindResource("gridLabelBold");
			grid.Children.Add(descriptionCaption);

			var descriptionValue = new Label();
			descriptionValue.SetBinding(Label.TextProperty, new Binding("ItemDescription"));
			Grid.SetRow(descriptionValue, 1);
			Grid.SetColumn(descriptionValue, 1);
			descriptionValue.Style = (Style)FindResource("gridValueDark");
			grid.Children.Add(descriptionValue);

			var referenceCaption = new Label { Text = Translate("DynamicDeliveryItem_Reference") };
			Grid.SetRow(referenceCaption, 2);
			Grid.SetColumn(referenceCaption, 0);
			referenceCaption.Style = (Style)FindResource("gridLabelBold");
			grid.Children.Add(referenceCaption);

			var referenceValue = new Label();
			referenceValue.SetBinding(Label.TextProperty, new Binding("CustomerReference"));
			Grid.SetRow(referenceValue, 2);
			Grid.SetColumn(referenceValue, 1);
			referenceValue.Style = (Style)FindResource("gridValueDark");
			grid.Children.Add(referenceValue);

			var doorNumberCaption = new Label { Text = Translate("DynamicDeliveryItem_DoorNumber") };
			Grid.SetRow(doorNumberCaption, 3);
			Grid.SetColumn(doorNumberCaption, 0);
			doorNumberCaption.Style = (Style)FindResource("gridLabelBold");
			grid.Children.Add(doorNumberCaption);

			var doorNumberValue = new Label();
			doorNumberValue.SetBinding(Label.TextProperty, new Binding("DoorNumber"));
			Grid.SetRow(doorNumberValue, 3);
			Grid.SetColumn(doorNumberValue, 1);
			doorNumberValue.Style = (Style)FindResource("gridValueDark");
			// This label shares row 3, column 1 with `noDoorNumberLabel`. Each label's visibility
			// comes from its own converter applied to `DoorNumber`, so the converters decide which
			// label shows.
			doorNumberValue.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("DoorNumber", converter: (IValueConverter)FindResource("NotNullConverter")));
			grid.Children.Add(doorNumberValue);

			var noDoorNumberLabel = new Label { Text = Translate("DynamicDeliveryItem_IsNullDoorNumber") };
			Grid.SetRow(noDoorNumberLabel, 3);
			Grid.SetColumn(noDoorNumberLabel, 1);
			noDoorNumberLabel.Style = (Style)FindResource("gridLabelBold");
			noDoorNumberLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("DoorNumber", converter: (IValueConverter)FindResource("EqualConverter")));
			grid.Children.Add(noDoorNumberLabel);

			var failureLabel = new Label();
			failureLabel.SetBinding(Label.TextProperty, new Binding("FailureDescription"));
			Grid.SetRow(failureLabel, 4);
			Grid.SetColumn(failureLabel, 0);
			// Spans both columns so the failure text uses the full row width under the fields
			// above.
			Grid.SetColumnSpan(failureLabel, 2);
			failureLabel.Style = (Style)FindResource("gridValueAlert");
			// Keyed to the same property as the grid's highlight trigger, so the failure text
			// follows the same delivery outcome.
			failureLabel.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("DeliveredSucessfully", converter: (IValueConverter)FindResource("InvertedBoolConverter")));
			grid.Children.Add(failureLabel);

			cell.View = grid;
			return cell;
		}

		private object FindResource(string key)
		{
			// Page resources are checked first, so a page-level key shadows an application-level
			// key with the same name.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;

			// Falls back to the application dictionary's indexer, with no lookup guard at this
			// level.
			return Application.Current.Resources[key];
		}

		private static string Translate(string key)
		{
			// Reuses the XAML translate markup extension from code by setting its `Text` key and
			// calling `ProvideValue` with no service provider.
			return ((IMarkupExtension<string>)new TranslateExtension { Text = key }).ProvideValue(null);
		}
	}
}
