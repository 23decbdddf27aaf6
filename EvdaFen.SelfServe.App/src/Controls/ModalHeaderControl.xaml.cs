/*
 * Provides a modal header whose bindable TitleText is copied into the ModalHeaderTitle element
 * from the companion XAML. The copy happens in a static change callback, which fires only when the
 * value actually changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalHeaderControl : ContentView
    {
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create
        (
            nameof(TitleText), typeof(string), typeof(ModalHeaderControl),
            string.Empty, BindingMode.TwoWay, propertyChanged: TitleTextPropertyChanged
        );

        public string TitleText
        {
            get => GetValue(TitleTextProperty).ToString();
            set => SetValue(TitleTextProperty, value);
        }

        public ModalHeaderControl()
        {
            InitializeComponent();
        }

        static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ModalHeaderControl) bindable;
            // Null becomes empty text, so clearing the title blanks the label.
            control.ModalHeaderTitle.Text = newValue?.ToString() ?? string.Empty;
        }
    }
}
