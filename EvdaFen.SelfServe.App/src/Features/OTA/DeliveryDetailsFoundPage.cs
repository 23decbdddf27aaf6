/*
 * Builds the delivery-details page entirely in code as a three-column, nine-row grid whose
 * controls bind to view-model properties by name. Site labels and the no-site label use opposite
 * converter chains on Site, so they take opposite visibility. The door list, separator and
 * additional-information labels toggle on HasDeliveryDoors and HasAdditionalInformation. AddToGrid
 * places each view, while FindResource and Translate supply styles, colours and text.
 */
using EvdaFen.SelfServe.App.Controls;
using EvdaFen.SelfServe.App.Controls.Layout;
using EvdaFen.SelfServe.App.Pages;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.OTA
{
	public partial class DeliveryDetailsFoundPage : ExtendedContentPage<DeliveryDetailsFoundPageViewModel>
    {
        /// <summary>
        /// Layout is built in code; InitializeComponent here is this class's own method.
        /// </summary>
        public DeliveryDetailsFoundPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Page resources are replaced first so that FindResource can see the converter keys, and
        /// Content is assigned only after every row is filled.
        /// </summary>
        private void InitializeComponent()
        {
            var invertedBoolConverter = new InvertedBoolConverter();
            var equalConverter = new EqualConverter();
            var notNullConverter = new MultiConverter { new EqualConverter(), new InvertedBoolConverter() };

            Resources = new ResourceDictionary
            {
                { "InvertedBoolConverter", invertedBoolConverter },
                { "EqualConverter", equalConverter },
                { "NotNullConverter", notNullConverter }
            };

            NavigationPage.SetHasNavigationBar(this, false);
            BackgroundColor = FindResource<Color>("blueShade");
            this.SetBinding(TitleProperty, "PageTitle");

            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 40 },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 40 }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = 62 },
                    new RowDefinition { Height = 51 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 51 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 56 },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 123 }
                }
            };
            grid.SetDynamicResource(BackgroundColorProperty, "whiteShade");

            var header = new OTAModalHeaderControl();
            header.SetBinding(OTAModalHeaderControl.TitleTextProperty, "PageTitle");
            header.SetBinding(OTAModalHeaderControl.ImageButtonCommandProperty, "FlyoutMenuCommand");
            AddToGrid(grid, header, 0, 0, 3);

            var deliveryLocationLabel = new Label
            {
                Margin = new Thickness(0, 12, 0, 0),
                Text = Translate("OTA_DeliveryLocation"),
                Style = FindResource<Style>("OTA_DeliveryLocationTitle"),
                AutomationId = "DeliveryLocation"
            };
            AddToGrid(grid, deliveryLocationLabel, 1, 1);

            var siteStack = new StackLayout { Spacing = 5 };

            var siteNameLabel = new Label
            {
                Style = FindResource<Style>("OTA_Prompt"),
                AutomationId = "SiteName"
            };
            siteNameLabel.SetBinding(IsVisibleProperty, "Site", converter: notNullConverter);
            siteNameLabel.SetBinding(Label.TextProperty, "Site.Name");
            siteStack.Children.Add(siteNameLabel);

            var siteAddress = new AddressDetails
            {
                TextColor = FindResource<Color>("otaDarkBlue"),
                AutomationId = "Address"
            };
            siteAddress.SetBinding(IsVisibleProperty, "Site", converter: notNullConverter);
            siteAddress.SetValue(AddressDetails.AutomationIdPrefixProperty, "SiteDetailsAddress");
            siteAddress.SetBinding(AddressDetails.AddressToDisplayProperty, "Site.Address");
            siteStack.Children.Add(siteAddress);

            var noSiteLabel = new Label
            {
                Text = Translate("OTA_DeliveryDetailsNoSiteFound"),
                Style = FindResource<Style>("OTA_Prompt"),
                AutomationId = "SiteName"
            };
            noSiteLabel.SetBinding(IsVisibleProperty, "Site", converter: equalConverter);
            siteStack.Children.Add(noSiteLabel);

            var siteScroll = new ScrollView
            {
                Margin = new Thickness(0, 0, 0, 9),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = siteStack
            };
            AddToGrid(grid, siteScroll, 2, 1);

            var separator = new BoxView
            {
                HeightRequest = 1,
                Margin = new Thickness(0, 23, 0, 23),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = FindResource<Color>("otaLightGrey")
            };
            separator.SetBinding(IsVisibleProperty, "HasDeliveryDoors", converter: invertedBoolConverter);
            AddToGrid(grid, separator, 3, 1);

            var doorsBackground = new BoxView
            {
                BackgroundColor = FindResource<Color>("offWhite")
            };
            doorsBackground.SetBinding(IsVisibleProperty, "HasDeliveryDoors");
            AddToGrid(grid, doorsBackground, 3, 0, 3);

            var doorsStack = new StackLayout
            {
                HeightRequest = 75,
                Margin = new Thickness(0, 13, 0, 5),
                Spacing = 0
            };
            doorsStack.SetBinding(IsVisibleProperty, "HasDeliveryDoors");

            var doorsLabel = new Label
            {
                Style = FindResource<Style>("OTA_OtherLockerBank_ListSubtitle"),
                Text = Translate("OTA_ItemsInDoor"),
                AutomationId = "DeliveryDoors"
            };
            doorsStack.Children.Add(doorsLabel);

            var doorsLayout = new WrapLayout
            {
                ColumnSpacing = 10,
                RowSpacing = 4,
                Padding = new Thickness(0, 4, 5, 2)
            };
            doorsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "DeliveryDoors");

            BindableLayout.SetItemTemplate(doorsLayout, CreateDoorNumberBadgeTemplate());
            doorsStack.Children.Add(doorsLayout);
            AddToGrid(grid, doorsStack, 3, 1);

            var additionalInfoLabel = new Label
            {
                Text = Translate("OTA_AdditionalInfo"),
                Margin = new Thickness(0, 11, 0, 0),
                Style = FindResource<Style>("OTA_Prompt"),
                AutomationId = "AdditionalInformation"
            };
            AddToGrid(grid, additionalInfoLabel, 4, 1);

            var infoStack = new StackLayout { Spacing = 0 };

            var locationDescriptionLabel = CreateInfoLabel("LocationDescription");
            locationDescriptionLabel.SetBinding(IsVisibleProperty, "HasAdditionalInformation");
            locationDescriptionLabel.SetBinding(Label.TextProperty, "Site.LocationDescription");
            infoStack.Children.Add(locationDescriptionLabel);

            var accessInformationLabel = CreateInfoLabel("AccessInformation");
            accessInformationLabel.SetBinding(IsVisibleProperty, "HasAdditionalInformation");
            accessInformationLabel.SetBinding(Label.TextProperty, "Site.AccessInformation");
            infoStack.Children.Add(accessInformationLabel);

            var noAdditionalInfoLabel = CreateInfoLabel("NoAdditionalInformation");
            noAdditionalInfoLabel.SetBinding(IsVisibleProperty, "HasAdditionalInformation", converter: invertedBoolConverter);
            noAdditionalInfoLabel.Text = Translate("Common_None");
            infoStack.Children.Add(noAdditionalInfoLabel);

            var infoScroll = new ScrollView { Content = infoStack };
            AddToGrid(grid, infoScroll, 5, 1);

            var viewMapButton = new Button
            {
                Margin = new Thickness(0, 8, 0, 8),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Text = Translate("SiteDetails_ViewMap"),
                FontSize = 14,
                FontFamily = "Roboto",
                Style = FindResource<Style>("otaSmallButtonStyle"),
                AutomationId = "ViewOnMapButton",
                ImageSource = "map_marker",
                HeightRequest = 40,
                WidthRequest = 140
            };
            viewMapButton.SetBinding(Button.CommandProperty, "ViewMapCommand");
            AddToGrid(grid, viewMapButton, 6, 1);

            var spacer = new BoxView
            {
                MinimumHeightRequest = 8,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            spacer.SetDynamicResource(BackgroundColorProperty, "whiteShade");
            AddToGrid(grid, spacer, 7, 0, 3);

            var buttonStack = new StackLayout
            {
                Spacing = 13,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };

            var openLockerButton = new Button
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 8, 0, 0),
                Text = Translate("OTA_OpenLocker"),
                FontFamily = "SofiaProRegular",
                FontSize = 16,
                HeightRequest = 42,
                WidthRequest = 280,
                Style = FindResource<Style>("otaButtonStyle"),
                AutomationId = "ContinueButton"
            };
            openLockerButton.SetBinding(Button.CommandProperty, "OpenLockerCommand");
            buttonStack.Children.Add(openLockerButton);

            var cancelButton = new Button
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 18),
                Text = Translate("Common_Cancel"),
                FontFamily = "SofiaProRegular",
                FontSize = 16,
                HeightRequest = 42,
                WidthRequest = 280,
                Style = FindResource<Style>("otaHollowButtonStyle"),
                AutomationId = "CancelButton"
            };
            cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");
            buttonStack.Children.Add(cancelButton);

            AddToGrid(grid, buttonStack, 8, 1);

            Content = grid;
        }

        /// <summary>
        /// Sets only the shared grey look and the AutomationId; callers bind the text and
        /// visibility.
        /// </summary>
        private Label CreateInfoLabel(string automationId)
        {
            return new Label
            {
                TextColor = FindResource<Color>("otaGrey"),
                FontFamily = "Roboto",
                FontSize = 16,
                AutomationId = automationId
            };
        }

        private static void AddToGrid(Grid grid, View view, int row, int column, int columnSpan = 1)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            // A span of 1 is the grid default, so only wider spans are set.
            if (columnSpan > 1)
            {
                Grid.SetColumnSpan(view, columnSpan);
            }
            // Row and column are attached before the view joins the grid.
            grid.Children.Add(view);
        }

        private T FindResource<T>(string key)
        {
            // Page-level converters are looked up first; any other key falls back to the
            // application dictionary, whose indexer throws if the key is absent there too. The
            // cast throws if the stored value is not a T.
            return Resources.TryGetValue(key, out var value)
                ? (T)value
                : (T)Application.Current.Resources[key];
        }

        private static string Translate(string key)
        {
            // Passing null as the service provider means the key is resolved with no XAML context.
            return ((IMarkupExtension<string>)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
