/*
 * A Xamarin.Forms view whose bindable properties pass a search-again command, its button text and
 * a cancel command to the SearchAgainButton and CancelButton children. Each property has a static
 * changed callback that casts the bindable to this view and copies the new value onto the matching
 * button. The view keeps no state of its own beyond these bindable values.
 */
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EvdaFen.SelfServe.App.Features.Dynamic;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class BluetoothIsNotAvailable
{
    /// <summary>
    /// Defaults to two-way binding, so a binding set on this property runs both ways unless the
    /// binding picks its own mode.
    /// </summary>
    public static readonly BindableProperty SearchAgainCommandProperty =
        BindableProperty.Create(
            nameof(SearchAgainCommand),
            typeof(ICommand),
            typeof(BluetoothIsNotAvailable),
            null,
            BindingMode.TwoWay,
            propertyChanged: SearchAgainCommandPropertyChanged);

    public ICommand SearchAgainCommand
    {
        get => (ICommand) GetValue(SearchAgainCommandProperty);
        set => SetValue(SearchAgainCommandProperty, value);
    }

    /// <summary>
    /// A null value clears the button's command and any other value is cast to ICommand, so the
    /// button always holds the latest bound command.
    /// </summary>
    private static void SearchAgainCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        BluetoothIsNotAvailable local = (BluetoothIsNotAvailable)bindable;

        if (newValue == null)
        {
            local.SearchAgainButton.Command = null;
        }
        else
        {
            local.SearchAgainButton.Command = (ICommand)newValue;
        }
    }

    public static readonly BindableProperty SearchAgainButtonTextProperty =
        BindableProperty.Create(
            nameof(SearchAgainButtonText),
            typeof(string),
            typeof(BluetoothIsNotAvailable),
            string.Empty,
            BindingMode.TwoWay,
            propertyChanged: SearchAgainButtonTextPropertyChanged);

    public string SearchAgainButtonText
    {
        // Returns null when the stored value is null, rather than throwing.
        get => GetValue(SearchAgainButtonTextProperty)?.ToString();
        set => SetValue(SearchAgainButtonTextProperty, value);
    }

    /// <summary>
    /// Only null falls back to the Common_SearchAgain resource; an empty string is copied as is.
    /// For example, binding "Retry" shows "Retry" on the button.
    /// </summary>
    private static void SearchAgainButtonTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        BluetoothIsNotAvailable local = (BluetoothIsNotAvailable)bindable;

        if (newValue == null)
        {
            local.SearchAgainButton.Text = SelfServe.App.Resources.Common_SearchAgain;
        }
        else
        {
            local.SearchAgainButton.Text = newValue.ToString();
        }
    }

    public static readonly BindableProperty CancelCommandProperty =
        BindableProperty.Create(
            nameof(CancelCommand),
            typeof(ICommand),
            typeof(BluetoothIsNotAvailable),
            null,
            BindingMode.TwoWay,
            propertyChanged: CancelCommandPropertyChanged);

    public ICommand CancelCommand
    {
        get => (ICommand)GetValue(CancelCommandProperty);
        set => SetValue(CancelCommandProperty, value);
    }

    /// <summary>
    /// Same forwarding as the search-again command, aimed at CancelButton.
    /// </summary>
    private static void CancelCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        BluetoothIsNotAvailable local = (BluetoothIsNotAvailable)bindable;

        if (newValue == null)
        {
            local.CancelButton.Command = null;
        }
        else
        {
            local.CancelButton.Command = (ICommand)newValue;
        }
    }

    public BluetoothIsNotAvailable()
    {
        // Builds the named buttons that the changed callbacks dereference.
        InitializeComponent();
    }
}
