/*
 * Provides a header view with three bindable properties: title text, image source and image button
 * command. Their values are forwarded to the HeaderTitle label and HeaderImageButton defined in
 * the companion XAML. Each property registers a static change callback. When a bound value
 * changes, the callback casts the bindable back to this control and copies the new value onto the
 * matching child element. Reading a property returns the stored bindable value rather than
 * querying the children.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CollectionsLockerBankHeaderControl : ContentView
    {
        /// <summary>
        /// The default is an empty string, and change callbacks run only when the value differs, so
        /// the label keeps its XAML text until a non-empty title is set.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create
        (
            nameof(TitleText), typeof(string), typeof(CollectionsLockerBankHeaderControl),
            string.Empty, BindingMode.TwoWay, propertyChanged: TitleTextPropertyChanged
        );

        public static readonly BindableProperty ImageButtonSourceProperty = BindableProperty.Create
        (
            nameof(ImageButtonSource), typeof(ImageSource), typeof(CollectionsLockerBankHeaderControl),
            default(ImageSource), BindingMode.OneWay, propertyChanged: ImageButtonSourcePropertyChanged
        );

        public static readonly BindableProperty ImageButtonCommandProperty = BindableProperty.Create
        (
            nameof(ImageButtonCommand), typeof(ICommand), typeof(CollectionsLockerBankHeaderControl),
            default(ICommand), BindingMode.OneWay, propertyChanged: ImageButtonCommandPropertyChanged
        );

        public string TitleText
        {
            get => GetValue(TitleTextProperty).ToString();
            set => SetValue(TitleTextProperty, value);
        }

        public ImageSource ImageButtonSource
        {
            get => (ImageSource) GetValue(ImageButtonSourceProperty);
            set => SetValue(ImageButtonSourceProperty, value);
        }

        public ICommand ImageButtonCommand
        {
            get => (ICommand) GetValue(ImageButtonCommandProperty);
            set => SetValue(ImageButtonCommandProperty, value);
        }

        public CollectionsLockerBankHeaderControl()
        {
            InitializeComponent();
        }

        static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CollectionsLockerBankHeaderControl) bindable;
            // A null title becomes an empty string on the label.
            control.HeaderTitle.Text = newValue?.ToString() ?? string.Empty;
        }

        static void ImageButtonSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CollectionsLockerBankHeaderControl) bindable;
            // The as cast yields null for a value that is not an ImageSource, which clears the
            // button image instead of throwing.
            control.HeaderImageButton.Source = newValue as ImageSource;
        }

        static void ImageButtonCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CollectionsLockerBankHeaderControl) bindable;
            control.HeaderImageButton.Command = newValue as ICommand;
        }
    }
}
