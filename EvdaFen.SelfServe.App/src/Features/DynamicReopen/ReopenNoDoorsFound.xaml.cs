/*
 * A Xamarin.Forms view for the reopen flow's no-doors-found state that exposes a search-again
 * command, its button text and a cancel command as bindable properties. Each property's change
 * callback pushes the new value onto a named button from the XAML, SearchAgainButton or
 * CancelButton, so bindings on this view drive those buttons directly. The callbacks cast the
 * bindable to this view and expect InitializeComponent to have created the buttons.
 */
using System.Windows.Input;
using EvdaFen.SelfServe.App.Features.Dynamic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.DynamicReopen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReopenNoDoorsFound
    {
        /// <summary>
        /// Defaults to null and binds one way. The change callback copies each new value onto
        /// SearchAgainButton.Command.
        /// </summary>
        public static readonly BindableProperty SearchAgainCommandProperty =
            BindableProperty.Create(nameof(SearchAgainCommand),
                                    typeof(ICommand),
                                    typeof(ReopenNoDoorsFound),
                                    null,
                                    BindingMode.OneWay,
                                    null,
                                    SearchAgainCommandPropertyChanged);

        public ICommand SearchAgainCommand
        {
            get => (ICommand)GetValue(SearchAgainCommandProperty);
            set => SetValue(SearchAgainCommandProperty, value);
        }

        /// <summary>
        /// Assigning null clears the button's command, so it stops invoking a previously bound
        /// command rather than keeping the old one.
        /// </summary>
        private static void SearchAgainCommandPropertyChanged(BindableObject bindable,
                                                              object oldValue,
                                                              object newValue)
        {
            var control = (ReopenNoDoorsFound)bindable;

            if (newValue == null)
            {
                control.SearchAgainButton.Command = null;
                return;
            }

            control.SearchAgainButton.Command = (ICommand)newValue;
        }

        /// <summary>
        /// Defaults to an empty string. The change callback runs only when the value changes, so
        /// the button keeps its XAML text until a different value is assigned.
        /// </summary>
        public static readonly BindableProperty SearchAgainButtonTextProperty =
            BindableProperty.Create(nameof(SearchAgainButtonText),
                                    typeof(string),
                                    typeof(ReopenNoDoorsFound),
                                    string.Empty,
                                    BindingMode.OneWay,
                                    null,
                                    SearchAgainButtonTextPropertyChanged);

        public string SearchAgainButtonText
        {
            // Returns the stored value converted with ToString.
            get => GetValue(SearchAgainButtonTextProperty).ToString();
            set => SetValue(SearchAgainButtonTextProperty, value);
        }

        private static void SearchAgainButtonTextPropertyChanged(BindableObject bindable,
                                                                 object oldValue,
                                                                 object newValue)
        {
            var control = (ReopenNoDoorsFound)bindable;

            // A null value shows the shared localized search-again text, so the button is not left
            // blank.
            if (newValue == null)
            {
                control.SearchAgainButton.Text = global::EvdaFen.SelfServe.App.Resources.Common_SearchAgain;
                return;
            }

            control.SearchAgainButton.Text = newValue.ToString();
        }

        /// <summary>
        /// Follows the same pattern as the search-again command, forwarding each new value to
        /// CancelButton.Command.
        /// </summary>
        public static readonly BindableProperty CancelCommandProperty =
            BindableProperty.Create(nameof(CancelCommand),
                                    typeof(ICommand),
                                    typeof(BluetoothIsNotAvailable),
                                    null,
                                    BindingMode.OneWay,
                                    null,
                                    CancelCommandPropertyChanged);

        public ICommand CancelCommand
        {
            get => (ICommand)GetValue(CancelCommandProperty);
            set => SetValue(CancelCommandProperty, value);
        }

        private static void CancelCommandPropertyChanged(BindableObject bindable,
                                                         object oldValue,
                                                         object newValue)
        {
            var control = (ReopenNoDoorsFound)bindable;

            if (newValue == null)
            {
                control.CancelButton.Command = null;
                return;
            }

            control.CancelButton.Command = (ICommand)newValue;
        }

        /// <summary>
        /// Builds the XAML tree, including the buttons that the change callbacks write to.
        /// </summary>
        public ReopenNoDoorsFound()
        {
            InitializeComponent();
        }
    }
}
