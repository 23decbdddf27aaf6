/*
 * Header for a locker-bank screen that exposes a title, an image-button icon and the command that
 * button runs as bindable properties. Each property-changed callback copies the new value onto a
 * named child built by InitializeComponent, so the children show whatever is bound or set on the
 * control. Callbacks run only when a value changes, so each child keeps its XAML state until its
 * property first differs from the default.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Controls
{
    public partial class OTALockerBankHeaderControl : ContentView
    {
        /// <summary>
        /// Defaults to two-way binding, so a binding that gives no mode also writes back to its
        /// source whenever the control's value is set.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(
            nameof(TitleText), typeof(string), typeof(CollectionsLockerBankHeaderControl), string.Empty,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: TitleTextPropertyChanged);

        public static readonly BindableProperty ImageButtonSourceProperty = BindableProperty.Create(
            nameof(ImageButtonSource), typeof(ImageSource), typeof(CollectionsLockerBankHeaderControl), null,
            propertyChanged: ImageButtonSourcePropertyChanged);

        public static readonly BindableProperty ImageButtonCommandProperty = BindableProperty.Create(
            nameof(ImageButtonCommand), typeof(ICommand), typeof(CollectionsLockerBankHeaderControl), null,
            propertyChanged: ImageButtonCommandPropertyChanged);

        public string TitleText
        {
            get => GetValue(TitleTextProperty).ToString();
            set => SetValue(TitleTextProperty, value);
        }

        /// <summary>
        /// A null title clears the label to an empty string rather than leaving the previous text
        /// showing.
        /// </summary>
        private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((OTALockerBankHeaderControl) bindable).HeaderTitle.Text =
                newValue == null ? string.Empty : newValue.ToString();
        }

        public ImageSource ImageButtonSource
        {
            get => (ImageSource) GetValue(ImageButtonSourceProperty);
            set => SetValue(ImageButtonSourceProperty, value);
        }

        /// <summary>
        /// Setting the property to null removes the image from the button.
        /// </summary>
        private static void ImageButtonSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((OTALockerBankHeaderControl) bindable).HeaderImageButton.Source = newValue as ImageSource;
        }

        private static void FontFamilyPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var validBindable = ((OTALockerBankHeaderControl) bindable);

            validBindable.ParentLayout.BackgroundColor = (Color) newValue;
            validBindable.HeaderTitle.BackgroundColor = (Color) newValue;
        }

        public ICommand ImageButtonCommand
        {
            get => (ICommand) GetValue(ImageButtonCommandProperty);
            set => SetValue(ImageButtonCommandProperty, value);
        }

        /// <summary>
        /// The button invokes this command when tapped, and setting null removes it.
        /// </summary>
        private static void ImageButtonCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((OTALockerBankHeaderControl) bindable).HeaderImageButton.Command = newValue as ICommand;
        }

        /// <summary>
        /// InitializeComponent creates HeaderTitle and HeaderImageButton from the XAML, and the
        /// callbacks above use both, so it must run before any property is changed.
        /// </summary>
        public OTALockerBankHeaderControl()
        {
            InitializeComponent();
        }
    }
}
