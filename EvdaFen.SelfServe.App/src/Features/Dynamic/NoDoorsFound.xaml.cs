/*
 * A reusable view whose three bindable properties pass a search-again command, its button text and
 * a cancel command onto the two buttons named in its XAML. Static property-changed callbacks cast
 * the bindable object back to this view and write each new value onto the matching button.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Dynamic {
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class NoDoorsFound : global::Xamarin.Forms.ContentView {
        public ICommand SearchAgainCommand { 
            get { return (ICommand)GetValue(SearchAgainCommandProperty); }
            set { SetValue(SearchAgainCommandProperty, value); }
        }

        /// <summary>
        /// Defaults to no command and binds one-way; each change runs the callback below, which
        /// sets it on SearchAgainButton.
        /// </summary>
        public static readonly BindableProperty SearchAgainCommandProperty = BindableProperty.Create("SearchAgainCommand", typeof(ICommand), typeof(NoDoorsFound), null, BindingMode.OneWay, null, SearchAgainCommandPropertyChanged);

        private static void SearchAgainCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (NoDoorsFound)bindable;
            // A null value clears the button's command, so the button no longer runs the previous
            // one.
            if (newValue == null) {
                control.SearchAgainButton.Command=null;
                return;
            }

            control.SearchAgainButton.Command=(ICommand)newValue;
        }

        public string SearchAgainButtonText { 
            // The null-conditional call returns null instead of throwing when no text is stored.
            get { return GetValue(SearchAgainButtonTextProperty)?.ToString(); }
            set { SetValue(SearchAgainButtonTextProperty, value); }
        }

        /// <summary>
        /// The default is an empty string, and the callback below only runs when the value changes.
        /// </summary>
        public static readonly BindableProperty SearchAgainButtonTextProperty = BindableProperty.Create("SearchAgainButtonText", typeof(string), typeof(NoDoorsFound), string.Empty, BindingMode.OneWay, null, SearchAgainButtonTextPropertyChanged);

        private static void SearchAgainButtonTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (NoDoorsFound)bindable;
            // A null value puts back the shared Common_SearchAgain resource text, so the button
            // never shows blank text.
            if (newValue == null) {
                control.SearchAgainButton.Text=global::EvdaFen.SelfServe.App.Resources.Common_SearchAgain;
                return;
            }

            control.SearchAgainButton.Text=newValue.ToString();
        }

        public ICommand CancelCommand { 
            get { return (ICommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public static readonly BindableProperty CancelCommandProperty = BindableProperty.Create("CancelCommand", typeof(ICommand), typeof(BluetoothIsNotAvailable), null, BindingMode.OneWay, null, CancelCommandPropertyChanged);

        /// <summary>
        /// Works like the search-again callback, but sets the command on CancelButton.
        /// </summary>
        private static void CancelCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (NoDoorsFound)bindable;
            if (newValue == null) {
                control.CancelButton.Command=null;
                return;
            }

            control.CancelButton.Command=(ICommand)newValue;
        }

        public NoDoorsFound() {
            // Builds the XAML tree and assigns the named buttons that the callbacks write to.
            InitializeComponent();
        }
    }
}
