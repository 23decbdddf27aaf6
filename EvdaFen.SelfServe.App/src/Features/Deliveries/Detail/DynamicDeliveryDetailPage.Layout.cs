/*
 * Builds the delivery detail page in code, binding header, doors, items and back button by
 * property name to the view model.
 */
using EvdaFen.SelfServe.App.Controls.Layout;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Deliveries.Detail
{
    public partial class DynamicDeliveryDetailPage : ExtendedContentPage<DynamicDeliveryDetailViewModel>
    {
        public DynamicDeliveryDetailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loading and site stacks use the same Site comparison, one inverted, so only one shows.
        /// </summary>
        private void InitializeComponent()
        {
            var invertedBoolConverter = new InvertedBoolConverter();
            var listIsNotNullOrEmptyConverter = new ListIsNotNullOrEmptyConverter();
            var equalConverter = new EqualConverter();
            var notNullConverter = new MultiConverter
            {
                new EqualConverter(),
                new InvertedBoolConverter()
            };

            Resources = new ResourceDictionary
            {
                { "InvertedBoolConverter", invertedBoolConverter },
                { "ListIsNotNullOrEmptyConverter", listIsNotNullOrEmptyConverter },
                { "EqualConverter", equalConverter },
                { "NotNullConverter", notNullConverter }
            };

            SetBinding(TitleProperty, new Binding("PageTitle"));

            // Header: date, delivery state and site
            var dateLabel = new Label
            {
                Style = (Style)FindResource("Prompt")
            };
            dateLabel.SetBinding(Label.TextProperty, new Binding("Delivery.Date", stringFormat: "{0:f}"));

            var unsuccessfulLabel = new Label
            {
                Text = Translate("Delivery_UnsuccessfulInformation"),
                FontAttributes = FontAttributes.Italic,
                FontSize = (double)FindResource("smallTextSize")
            };
            unsuccessfulLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("Delivery.DeliveredSucessfully", converter: invertedBoolConverter));

            var loadingStack = new StackLayout
            {
                Style = (Style)FindResource("MainStack"),
                Children =
                {
                    new BoxView { HeightRequest = 20d },
                    new Label
                    {
                        Text = Translate("Common_Loading"),
                        Style = (Style)FindResource("loadingAppPrompt")
                    },
                    new BoxView { HeightRequest = 55d },
                    new ActivityIndicator
                    {
                        Color = Color.Blue,
                        IsRunning = true,
                        VerticalOptions = LayoutOptions.Fill,
                        HorizontalOptions = LayoutOptions.Fill
                    }
                }
            };
            loadingStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("Site", converter: equalConverter));

            var siteNameLabel = new Label
            {
                Style = (Style)FindResource("PromptCaption")
            };
            siteNameLabel.SetBinding(Label.TextProperty, new Binding("Delivery.Site.Name"));

            var siteStack = new StackLayout
            {
                Children =
                {
                    new Label
                    {
                        Text = Translate("Common_DeliveryLocation"),
                        Style = (Style)FindResource("Prompt")
                    },
                    siteNameLabel
                }
            };
            siteStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("Site", converter: notNullConverter));

            var headerDetailsStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 10d,
                Children =
                {
                    dateLabel,
                    unsuccessfulLabel,
                    loadingStack,
                    siteStack
                }
            };

            var headerStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    headerDetailsStack,
                    new Image
                    {
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        Source = ImageSource.FromFile("back_arrow"),
                        HeightRequest = 18d
                    }
                }
            };
            var siteDetailsTap = new TapGestureRecognizer();
            siteDetailsTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ShowSiteDetailsCommand"));
            headerStack.GestureRecognizers.Add(siteDetailsTap);

            // Doors holding the delivery
            var doorsLayout = new WrapLayout();
            doorsLayout.SetValue(WrapLayout.ColumnSpacingProperty, 10d);
            doorsLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("DeliveryDoors"));
            doorsLayout.SetValue(BindableLayout.ItemTemplateProperty, DoorNumberTemplate);

            var doorsStack = new StackLayout
            {
                BackgroundColor = (Color)FindResource("lightGreyShade"),
                Padding = new Thickness(0d, 10d, 0d, 10d),
                Children =
                {
                    new Label
                    {
                        Text = Translate("DynamicDeliveryItem_PickUpMessage"),
                        Style = (Style)FindResource("Prompt")
                    },
                    doorsLayout
                }
            };
            doorsStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("DeliveryDoors", converter: listIsNotNullOrEmptyConverter));

            var summaryStack = new StackLayout
            {
                Spacing = 10d,
                Children =
                {
                    headerStack,
                    doorsStack,
                    new Label
                    {
                        Text = Translate("DynamicDeliveryItem_DeliveryDetails"),
                        Style = (Style)FindResource("Prompt")
                    }
                }
            };

            // Delivered items
            var itemsList = new ListView
            {
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent,
                ItemTemplate = new DataTemplate(CreateDeliveryItemCell)
            };
            itemsList.SetBinding(ListView.ItemsSourceProperty, new Binding("DeliveryItems"));
            itemsList.SetBinding(ListView.SelectedItemProperty, new Binding("SelectedDeliveryItem", BindingMode.TwoWay));

            var contentStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    summaryStack,
                    itemsList
                }
            };

            var fillStack = new StackLayout
            {
                Style = (Style)FindResource("FillStack"),
                Children =
                {
                    contentStack
                }
            };

            // Back button
            var backButton = new Button
            {
                Text = Translate("Common_Back"),
                Style = (Style)FindResource("pButton"),
                AutomationId = "BtnBack"
            };
            backButton.SetBinding(Button.CommandProperty, new Binding("CancelCommand"));
            Grid.SetRow(backButton, 0);
            Grid.SetColumn(backButton, 0);

            var buttonGrid = new Grid
            {
                Style = (Style)FindResource("buttonGridLayout_length_point125"),
                ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*"),
                RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("*")
            };
            buttonGrid.Children.Add(backButton);

            var rootLayout = new AbsoluteLayout();
            rootLayout.Children.Add(fillStack);
            rootLayout.Children.Add(buttonGrid);

            Content = rootLayout;
        }
    }
}
