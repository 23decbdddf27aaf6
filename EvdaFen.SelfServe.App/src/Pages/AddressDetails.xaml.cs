/*
 * Shows a postal address as a vertical stack of six labels, one per address field, which the
 * constructor creates in code and keeps in private fields. Three bindable properties drive those
 * labels through static change callbacks. The address fills each label's text, the prefix builds
 * each label's automation id, and the colour is copied to all six labels. Each callback casts the
 * bindable object back to this view and writes straight to the stored labels.
 */
using EvdaFen.SelfServe.App.Core;
using EvdaFen.SelfServe.Core;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressDetails : StackLayout
    {
        /// <summary>
        /// The default value is a new Address instance, and AddressChanged pushes each later value
        /// into the labels.
        /// </summary>
        public static readonly BindableProperty
            AddressToDisplayProperty = BindableProperty.Create(nameof(AddressToDisplay),
                typeof(Address),
                typeof(AddressDetails),
                defaultValue: new Address(),
                propertyChanged: AddressChanged);

        public Address AddressToDisplay
        {
            get => (Address) GetValue(AddressToDisplayProperty);
            set => SetValue(AddressToDisplayProperty, value);
        }
        
        /// <summary>
        /// No default value is given, so the prefix starts as null and no automation ids are set
        /// until a non-blank value arrives.
        /// </summary>
        public static readonly BindableProperty
            AutomationIdPrefixProperty = BindableProperty.Create(nameof(AutomationIdPrefix),
                typeof(string),
                typeof(AddressDetails),
                propertyChanged: AutomationIdPrefixChanged);

        public string AutomationIdPrefix
        {
            get => (string) GetValue(AutomationIdPrefixProperty);
            set => SetValue(AutomationIdPrefixProperty, value);
        }
        
        public static readonly BindableProperty
            TextColorProperty = BindableProperty.Create(nameof(TextColor),
                typeof(Color),
                typeof(Color),
                propertyChanged: TextColorChanged);

        public Color TextColor
        {
            get => (Color) GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        /// <summary>
        /// Each of the six address labels is made here, so setup shared by all of them can be added
        /// in one place.
        /// </summary>
        private Label GenerateLabel()
        {
            return new Label();
        }

        private Label _line1Label;
        private Label _line2Label;
        private Label _townLabel;
        private Label _regionLabel;
        private Label _postalCodeLabel;
        private Label _countryLabel;

        public AddressDetails()
        {
            InitializeComponent();
            
            _line1Label = GenerateLabel();
            _line2Label = GenerateLabel();
            _townLabel = GenerateLabel();
            _regionLabel = GenerateLabel();
            _postalCodeLabel = GenerateLabel();
            _countryLabel = GenerateLabel();
            
            Children.Add(_line1Label);
            Children.Add(_line2Label);
            Children.Add(_townLabel);
            Children.Add(_regionLabel);
            Children.Add(_postalCodeLabel);
            Children.Add(_countryLabel);
        }

        private static void AddressChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (AddressDetails) bindable;
            var address = (Address) newValue;
            // A null address is ignored, so the labels keep whatever text the previous address
            // gave them.
            if (address is null)
            {
                return;
            }
            
            // Each field goes through SetText and then HideIfEmpty on the label that SetText
            // returns, in the same order as the labels are stacked.
            view._line1Label.SetText(address.Line1).HideIfEmpty();
            view._line2Label.SetText(address.Line2).HideIfEmpty();
            view._townLabel.SetText(address.Town).HideIfEmpty();
            view._regionLabel.SetText(address.Region).HideIfEmpty();
            view._postalCodeLabel.SetText(address.PostalCode).HideIfEmpty();
            view._countryLabel.SetText(address.Country).HideIfEmpty();
        }
        
        private static void AutomationIdPrefixChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (AddressDetails) bindable;
            var text = (string) newValue;
            // A null, empty or whitespace-only prefix is ignored, so any ids set earlier stay in
            // place.
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }
            // Each id is the prefix plus a fixed suffix; for example, a prefix of "billing" gives
            // "billing_line1" and "billing_postalCode".
            view._line1Label.AutomationId  = text + "_line1";
            view._line2Label.AutomationId  = text + "_line2";
            view._townLabel.AutomationId = text + "_town";
            view._regionLabel.AutomationId = text + "_region";
            view._postalCodeLabel.AutomationId = text + "_postalCode";
            view._countryLabel.AutomationId  = text + "_country";
        }
        
        private static void TextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (AddressDetails) bindable;
            var textColor = (Color) newValue;
            // Color.Default counts as no change, so setting it does not reset labels that already
            // have an explicit colour.
            if (textColor == Color.Default)
            {
                return;
            }

            view._line1Label.TextColor = textColor;
            view._line2Label.TextColor = textColor;
            view._townLabel.TextColor = textColor;
            view._regionLabel.TextColor = textColor;
            view._postalCodeLabel.TextColor = textColor;
            view._countryLabel.TextColor = textColor;
        }
    }
}
