/*
 * Shows a page header made of an icon, a title and a subtitle, which pages can set or bind as
 * bindable properties. Each property has a static change callback that casts the bindable object
 * back to this control and writes the new value into the child views PageHeaderIcon,
 * PageHeaderTitle and PageHeaderSubTitle. The values themselves live in the bindable property
 * store, and the child views only mirror them after a change.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageHeaderControl : ContentView
    {
        public enum Icons
        {
            Ok,
            InformationBlue,
            Error,
            InformationAmber,
            SearchBlue,
        }
        /// <summary>
        /// Bound two-way by default, so a binding on Icon can also pass a value back to its source.
        /// Change callbacks run only when the value actually changes, so this code never pushes the
        /// InformationBlue default to the image.
        /// </summary>
        public static readonly BindableProperty IconProperty = BindableProperty.Create(
            nameof(Icon),
            typeof(Icons),
            typeof(PageHeaderControl),
            defaultValue: Icons.InformationBlue,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: IconPropertyChanged
        );


        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(
            nameof(TitleText),
            typeof(string),
            typeof(PageHeaderControl),
            defaultValue: string.Empty,
            propertyChanged: TitleTextPropertyChanged
        );

        public static readonly BindableProperty SubTitleTextProperty = BindableProperty.Create(
            nameof(SubTitleText),
            typeof(string),
            typeof(PageHeaderControl),
            defaultValue: string.Empty,
            propertyChanged: SubTitleTextPropertyChanged
        );

        public PageHeaderControl()
        {
            // Creates the child views that the change callbacks write to, so no property on this
            // control may be set before this call.
            InitializeComponent();
        }

        public Icons Icon
        {
            get => (Icons)this.GetValue(PageHeaderControl.IconProperty);
            set => this.SetValue(PageHeaderControl.IconProperty, value);
        }

        private static void IconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PageHeaderControl control = (PageHeaderControl)bindable;
            // Maps each enum value to an image source name. Error has no case of its own, so it
            // goes through the default branch and shows the cross image, as does any cast integer
            // outside the enum.
            switch ((Icons)newValue)
            {
                case Icons.Ok:
                    control.PageHeaderIcon.Source = "success_tick_small";
                    return;

                case Icons.InformationBlue:
                    control.PageHeaderIcon.Source = "InformationBlue";
                    return;

                case Icons.InformationAmber:
                    control.PageHeaderIcon.Source = "InformationAmber";
                    return;

                case Icons.SearchBlue:
                    control.PageHeaderIcon.Source = "SearchBlue";
                    return;

                default: control.PageHeaderIcon.Source = "Failure_Cross";
                    return;
            }
        }

        public string TitleText
        {
            get => (string)this.GetValue(PageHeaderControl.TitleTextProperty);
            set => this.SetValue(PageHeaderControl.TitleTextProperty, value);
        }

        private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PageHeaderControl control = (PageHeaderControl)bindable;
            // Writes a null title as an empty string, so the label is cleared rather than keeping
            // its old text.
            if (newValue == null)
            {
                control.PageHeaderTitle.Text = string.Empty;
            }
            else
            {
                control.PageHeaderTitle.Text = newValue.ToString();
            }
        }

        public string SubTitleText
        {
            get => (string)this.GetValue(PageHeaderControl.SubTitleTextProperty);
            set => this.SetValue(PageHeaderControl.SubTitleTextProperty, value);
        }

        private static void SubTitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PageHeaderControl control = (PageHeaderControl)bindable;
            // Blank text is still assigned, but the label is hidden, so "  " gives a hidden label.
            // A null value takes the else branch, which hides the label and leaves its previous
            // text in place.
            if (newValue is string subTitle)
            {
                control.PageHeaderSubTitle.Text = subTitle;
                control.PageHeaderSubTitle.IsVisible = !string.IsNullOrWhiteSpace(subTitle);
            }
            else
            {
                control.PageHeaderSubTitle.IsVisible = false;
            }
        }
    }
}
