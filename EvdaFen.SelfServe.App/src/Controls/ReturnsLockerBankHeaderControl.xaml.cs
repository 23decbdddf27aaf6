/*
 * A reusable header view exposes four bindable properties: title text, title font size, image
 * button source and image button command. Each property's static change callback casts the
 * bindable object back to this control and copies the new value onto the XAML-named child
 * HeaderTitle or HeaderImageButton. A callback runs only when a value actually changes. Setting a
 * property to its default (an empty title, size 32, no image, no command) therefore leaves
 * whatever the XAML markup gave the child.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnsLockerBankHeaderControl : ContentView
    {
        #region TitleText
        /// <summary>
        /// Bound two-way by default; every change is mirrored into HeaderTitle.Text by the callback
        /// below.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty
            = BindableProperty.Create("TitleText",
                                      typeof(string),
                                      typeof(ReturnsLockerBankHeaderControl),
                                      string.Empty,
                                      BindingMode.TwoWay,
                                      null,
                                      TitleTextPropertyChanged);

        public string TitleText
        {
            // Returns the stored object's ToString, which is string.Empty until a title is
            // assigned.
            get { return GetValue(TitleTextProperty).ToString(); }
            set { SetValue(TitleTextProperty, value); }
        }

        static void TitleTextPropertyChanged(BindableObject bindable,
            object oldValue, object newValue)
        {
            var headerControl = bindable as ReturnsLockerBankHeaderControl;
            // A null value shows as an empty title, and any other value is shown through ToString.
            headerControl.HeaderTitle.Text = newValue == null ? string.Empty : newValue.ToString();
        }
        #endregion

        #region TitleTextSize
        public static readonly BindableProperty TitleTextSizeProperty
            = BindableProperty.Create("TitleTextSize",
                typeof(int),
                typeof(ReturnsLockerBankHeaderControl),
                32,
                BindingMode.TwoWay,
                null,
                TitleTextSizePropertyChanged);

        public int TitleTextSize
        {
            get { return (int)GetValue(TitleTextSizeProperty); }
            set { SetValue(TitleTextSizeProperty, value); }
        }

        static void TitleTextSizePropertyChanged(BindableObject bindable,
            object oldValue, object newValue)
        {
            var headerControl = bindable as ReturnsLockerBankHeaderControl;
            // A null value falls back to 32, the same as the property default; otherwise the boxed
            // int is applied, so 24 gives a FontSize of 24.
            headerControl.HeaderTitle.FontSize = newValue == null ? 32 : (int)newValue;
        }
        #endregion

        #region ImageButtonSource
        public static readonly BindableProperty ImageButtonSourceProperty
            = BindableProperty.Create("ImageButtonSource",
                                      typeof(ImageSource),
                                      typeof(ReturnsLockerBankHeaderControl),
                                      null,
                                      BindingMode.OneWay,
                                      null,
                                      ImageButtonSourcePropertyChanged);
        public ImageSource ImageButtonSource
        {
            get { return (ImageSource)GetValue(ImageButtonSourceProperty); }
            set { SetValue(ImageButtonSourceProperty, value); }
        }

        static void ImageButtonSourcePropertyChanged(BindableObject bindable,
            object oldValue, object newValue)
        {
            var headerControl = bindable as ReturnsLockerBankHeaderControl;
            // The "as" cast turns null or a non-ImageSource value into null, clearing the button's
            // image.
            headerControl.HeaderImageButton.Source = newValue as ImageSource;
        }
        #endregion

        #region ImageButtonCommand
        public static readonly BindableProperty ImageButtonCommandProperty
            = BindableProperty.Create("ImageButtonCommand",
                typeof(ICommand),
                typeof(ReturnsLockerBankHeaderControl),
                null,
                BindingMode.OneWay,
                null,
                ImageButtonCommandPropertyChanged);
        public ICommand ImageButtonCommand
        {
            get { return (ICommand)GetValue(ImageButtonCommandProperty); }
            set { SetValue(ImageButtonCommandProperty, value); }
        }

        static void ImageButtonCommandPropertyChanged(BindableObject bindable,
            object oldValue, object newValue)
        {
            var headerControl = bindable as ReturnsLockerBankHeaderControl;
            // A null or non-ICommand value leaves the header button with no command to run.
            headerControl.HeaderImageButton.Command = newValue as ICommand;
        }
        #endregion

        public ReturnsLockerBankHeaderControl()
        {
            // Creates HeaderTitle and HeaderImageButton from the XAML; the change callbacks
            // dereference these fields, so no property may be set before this call.
            InitializeComponent();
        }
    }
}
