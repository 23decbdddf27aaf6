/*
 * Modal page header that shows a title and a menu icon button, with the title text, the icon's
 * command and the icon's visibility exposed as bindable properties. Each callback passes a changed
 * value to PageHeaderTitle or BurgerMenuIcon, the children built from the XAML in the constructor.
 * XAML compilation is turned on for the class, so the markup is compiled at build time.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OTAModalHeaderControl : ContentView
    {
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(
            nameof(TitleText), typeof(string), typeof(OTAModalHeaderControl), string.Empty,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: TitleTextPropertyChanged);

        public static readonly BindableProperty ImageButtonCommandProperty = BindableProperty.Create(
            nameof(ImageButtonCommand), typeof(ICommand), typeof(OTAModalHeaderControl), null,
            propertyChanged: ImageButtonCommandPropertyChanged);

        /// <summary>
        /// Defaults to true, and the callback does not run for a default, so the icon's starting
        /// visibility comes from the XAML until this is set to false.
        /// </summary>
        public static readonly BindableProperty ImageButtonVisibleProperty = BindableProperty.Create(
            nameof(ImageButtonVisible), typeof(bool), typeof(OTAModalHeaderControl), true,
            propertyChanged: ImageButtonVisiblePropertyChanged);

        public string TitleText
        {
            get => GetValue(TitleTextProperty).ToString();
            set => SetValue(TitleTextProperty, value);
        }

        /// <summary>
        /// A null title becomes an empty string, so the label is cleared.
        /// </summary>
        private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((OTAModalHeaderControl) bindable).PageHeaderTitle.Text =
                newValue == null ? string.Empty : newValue.ToString();
        }

        public ICommand ImageButtonCommand
        {
            get => (ICommand) GetValue(ImageButtonCommandProperty);
            set => SetValue(ImageButtonCommandProperty, value);
        }

        private static void ImageButtonCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((OTAModalHeaderControl) bindable).BurgerMenuIcon.Command = newValue as ICommand;
        }

        public bool ImageButtonVisible
        {
            get => (bool) GetValue(ImageButtonVisibleProperty);
            set => SetValue(ImageButtonVisibleProperty, value);
        }

        /// <summary>
        /// The unboxing cast relies on the property being registered with type bool.
        /// </summary>
        private static void ImageButtonVisiblePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((OTAModalHeaderControl) bindable).BurgerMenuIcon.IsVisible = (bool) newValue;
        }

        /// <summary>
        /// Builds PageHeaderTitle and BurgerMenuIcon, which every callback above writes to.
        /// </summary>
        public OTAModalHeaderControl()
        {
            InitializeComponent();
        }
    }
}
