/*
 * Builds, in code, the list cell for one return item: a grid with the tracking number, the return
 * state, the serial number and the customer reference, plus a ">" arrow on the right. Colors and
 * converters are looked up by key, first in the page's own resources and then in the
 * application's. Caption texts come from the translate markup extension. The item values are bound
 * by path to the cell's binding context, but the arrow's visibility is bound through the element
 * named "returnsPageViewModel".
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EvdaFen.SelfServe.App.Pages;

namespace EvdaFen.SelfServe.App.Features.Returns.MainPage
{
    public partial class ReturnsPage : ExtendedContentPage<ReturnsPageViewModel>
    {
        private ViewCell CreateReturnItemCell()
        {
            // Each cast assumes the resource under that key has the right type; a key found in
            // neither dictionary ends at the application dictionary's indexer in FindResource.
            var accentColor = (Color)FindResource("accentColor");
            var failureColor = (Color)FindResource("failureColor");
            var isNotNullOrEmptyConverter = (IValueConverter)FindResource("IsNotNullOrEmptyConverter");
            var isNullOrEmptyConverter = (IValueConverter)FindResource("IsNullOrEmptyConverter");

            // Star widths 4:4:2 split the row width in the ratio 40%, 40% and 20%, leaving the
            // last column for the arrow.
            var grid = new Grid
            {
                BackgroundColor = Color.Transparent,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                }
            };

            var trackingNumberLabel = new Label { TextColor = accentColor };
            trackingNumberLabel.SetBinding(Label.TextProperty, "TrackingNumber");
            // The tracking number sits in column 0 of row 0 with no caption; the captions of rows
            // 1 to 3 fill column 0 instead.
            AddToGrid(grid, trackingNumberLabel, 0, 0);

            AddToGrid(grid, new Label { Text = Translate("ReturnItems_ReturnStateLabel") }, 0, 1);

            var returnStateLabel = new Label { TextColor = accentColor };
            returnStateLabel.SetBinding(Label.TextProperty, "ReturnItemState.Description");
            AddToGrid(grid, returnStateLabel, 1, 1);

            AddToGrid(grid, new Label { Text = Translate("ReturnItems_SerialNumberLabel") }, 0, 2);

            var serialNumberLabel = new Label { TextColor = accentColor };
            serialNumberLabel.SetBinding(Label.TextProperty, "SerialNumber");
            // The value label and its placeholder below share cell (1,2) and bind the same path
            // through the not-empty and empty converters, so the red placeholder stands in for a
            // missing serial number.
            serialNumberLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("SerialNumber", converter: isNotNullOrEmptyConverter));
            AddToGrid(grid, serialNumberLabel, 1, 2);

            var noSerialNumberLabel = new Label { Text = Translate("NoDataToDisplay"), TextColor = failureColor };
            noSerialNumberLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("SerialNumber", converter: isNullOrEmptyConverter));
            AddToGrid(grid, noSerialNumberLabel, 1, 2);

            AddToGrid(grid, new Label { Text = Translate("ReturnItems_CustRefLabel") }, 0, 3);

            var customerRefLabel = new Label { TextColor = accentColor };
            customerRefLabel.SetBinding(Label.TextProperty, "CustomerRef");
            customerRefLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CustomerRef", converter: isNotNullOrEmptyConverter));
            // Row 3 uses the same paired-label pattern for the customer reference.
            AddToGrid(grid, customerRefLabel, 1, 3);

            var noCustomerRefLabel = new Label { Text = Translate("NoDataToDisplay"), TextColor = failureColor };
            noCustomerRefLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CustomerRef", converter: isNullOrEmptyConverter));
            AddToGrid(grid, noCustomerRefLabel, 1, 3);

            var disclosureLabel = new Label
            {
                Text = ">",
                TextColor = accentColor,
                FontSize = 20,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(disclosureLabel, 2);
            // Spanning all four rows with vertical centering puts the arrow midway down the item's
            // right edge.
            Grid.SetRowSpan(disclosureLabel, 4);
            disclosureLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("BindingContext.ShowDisclosureIcon", source: this.FindByName<object>("returnsPageViewModel")));
            grid.Children.Add(disclosureLabel);

            // The larger bottom padding adds space between consecutive items.
            var stack = new StackLayout { Padding = new Thickness(2, 2, 2, 8) };
            stack.Children.Add(grid);

            return new ViewCell { View = stack };
        }

        private static void AddToGrid(Grid grid, View view, int column, int row)
        {
            Grid.SetColumn(view, column);
            Grid.SetRow(view, row);
            grid.Children.Add(view);
        }

        private static string Translate(string key)
        {
            // ProvideValue gets no service provider, so the text is resolved from the key alone.
            return ((IMarkupExtension<string>)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private object FindResource(string key)
        {
            // A page-level entry wins over an application entry with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }
    }
}
