/*
 * A Xamarin.Forms Grid control that shows a list of doors with an open-door button and a cancel
 * button, and exposes bindable properties for a page to bind to. Each property's change callback
 * copies the new value straight onto a named child built from the XAML: the list, the open button,
 * the cancel button or a tap behavior. A null value becomes a hidden list, empty text, a disabled
 * button or a detached command. The item-selected handler clears the selection so rows do not stay
 * highlighted.
 */
namespace EvdaFen.SelfServe.App.Features.Dynamic
{
	using System.Collections;
	using System.Windows.Input;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
    
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DoorsList : Grid
	{
		/// <summary>
		/// Change callbacks run only when a value actually changes, not for the default. DoorsFound
		/// defaults to true, so the list's visibility is not touched until a binding sets a
		/// different value.
		/// </summary>
		public static readonly BindableProperty DoorsFoundProperty =
			BindableProperty.Create(nameof(DoorsFound), typeof(bool), typeof(DoorsList), true, BindingMode.TwoWay, null, DoorsFoundPropertyChanged);

		public static readonly BindableProperty DoorOptionsSourceProperty =
			BindableProperty.Create(nameof(DoorOptionsSource), typeof(IEnumerable), typeof(DoorsList), null, BindingMode.TwoWay, null, DoorOptionsSourcePropertyChanged);

		public static readonly BindableProperty OpenDynamicDoorButtonTextProperty =
			BindableProperty.Create(nameof(OpenDynamicDoorButtonText), typeof(string), typeof(DoorsList), string.Empty, BindingMode.TwoWay, null, OpenDynamicDoorButtonTextPropertyChanged);

		public static readonly BindableProperty OpenDynamicDoorEnabledProperty =
			BindableProperty.Create(nameof(OpenDynamicDoorEnabled), typeof(bool), typeof(DoorsList), true, BindingMode.TwoWay, null, OpenDynamicDoorEnabledPropertyChanged);

		public static readonly BindableProperty OpenDynamicDoorCommandProperty =
			BindableProperty.Create(nameof(OpenDynamicDoorCommand), typeof(ICommand), typeof(DoorsList), null, BindingMode.TwoWay, null, OpenDynamicDoorCommandPropertyChanged);

		public static readonly BindableProperty CancelCommandProperty =
			BindableProperty.Create(nameof(CancelCommand), typeof(ICommand), typeof(DoorsList), null, BindingMode.TwoWay, null, CancelCommandPropertyChanged);

		public static readonly BindableProperty DoorTappedCommandProperty =
			BindableProperty.Create(nameof(DoorTappedCommand), typeof(ICommand), typeof(DoorsList), null, BindingMode.TwoWay, null, DoorTappedCommandPropertyChanged);

		public DoorsList()
		{
			// Builds the named children that every change callback writes to, so it must run
			// before any bindable property changes.
			InitializeComponent();
		}
        
		public bool DoorsFound
		{
			get => (bool)GetValue(DoorsFoundProperty);
			set => SetValue(DoorsFoundProperty, value);
		}

		static void DoorsFoundPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (DoorsList)bindable;
			// A null value hides the list rather than leaving its last visibility.
			if (newValue == null)
			{
				control.LockerDoorList.IsVisible = false;
				return;
			}

			// The list's visibility mirrors DoorsFound: true shows it, false hides it.
			control.LockerDoorList.IsVisible = (bool)newValue;
		}

		public IEnumerable DoorOptionsSource
		{
			get => (IEnumerable)GetValue(DoorOptionsSourceProperty);
			set => SetValue(DoorOptionsSourceProperty, value);
		}

		static void DoorOptionsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (DoorsList)bindable;
			if (newValue == null)
			{
				// Clearing ItemsSource empties the displayed rows when the bound source is
				// removed.
				control.LockerDoorList.ItemsSource = null;
				return;
			}

			control.LockerDoorList.ItemsSource = (IEnumerable)newValue;
		}

		public string OpenDynamicDoorButtonText
		{
			get => (string)GetValue(OpenDynamicDoorButtonTextProperty);
			set => SetValue(OpenDynamicDoorButtonTextProperty, value);
		}

		static void OpenDynamicDoorButtonTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (DoorsList)bindable;
			if (newValue == null)
			{
				// Null text is shown as an empty string rather than passed to the button.
				control.OpenDynamicDoorButton.Text = string.Empty;
				return;
			}

			control.OpenDynamicDoorButton.Text = (string)newValue;
		}

		public bool OpenDynamicDoorEnabled
		{
			get => (bool)GetValue(OpenDynamicDoorEnabledProperty);
			set => SetValue(OpenDynamicDoorEnabledProperty, value);
		}

		static void OpenDynamicDoorEnabledPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (DoorsList)bindable;
			if (newValue == null)
			{
				// Treats a missing value as disabled, unlike the property default of true.
				control.OpenDynamicDoorButton.IsEnabled = false;
				return;
			}

			control.OpenDynamicDoorButton.IsEnabled = (bool)newValue;
		}

		public ICommand OpenDynamicDoorCommand
		{
			get => (ICommand)GetValue(OpenDynamicDoorCommandProperty);
			set => SetValue(OpenDynamicDoorCommandProperty, value);
		}

		static void OpenDynamicDoorCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (DoorsList)bindable;
			if (newValue == null)
			{
				// A null command leaves the button with no action to run.
				control.OpenDynamicDoorButton.Command = null;
				return;
			}

			control.OpenDynamicDoorButton.Command = (ICommand)newValue;
		}

		public ICommand CancelCommand
		{
			get => (ICommand)GetValue(CancelCommandProperty);
			set => SetValue(CancelCommandProperty, value);
		}

		static void CancelCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (DoorsList)bindable;
			if (newValue == null)
			{
				// A null command leaves the cancel button with no action to run.
				control.CancelButton.Command = null;
				return;
			}

			control.CancelButton.Command = (ICommand)newValue;
		}

		public ICommand DoorTappedCommand
		{
			get => (ICommand)GetValue(DoorTappedCommandProperty);
			set => SetValue(DoorTappedCommandProperty, value);
		}

		static void DoorTappedCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (DoorsList)bindable;
			if (newValue == null)
			{
				// Taps on doors run through this behavior's command, not through the list's
				// selection.
				control.DoorTappedBehavior.Command = null;
				return;
			}

			control.DoorTappedBehavior.Command = (ICommand)newValue;
		}

		private void DoorList_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Setting SelectedItem to null below raises this event again with a null item.
			// Returning here stops that second call. Example: tapping row X selects X, the handler
			// clears it, the event fires with null, and it returns.
			if (e.SelectedItem == null)
			{
				return;
			}

			((ListView)sender).SelectedItem = null;
		}
	}
}
