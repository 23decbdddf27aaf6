/*
 * Extends the standard Entry with a bindable BorderColor property that defaults to transparent and
 * binds one-way; this class only stores the value and does nothing itself to draw it.
 */
namespace EvdaFen.SelfServe.App.Controls
{
    public class CustomEntry : Xamarin.Forms.Entry
    {
        public static Xamarin.Forms.BindableProperty BorderColorProperty = Xamarin.Forms.BindableProperty.Create
        (
            nameof(BorderColor), typeof(Xamarin.Forms.Color), typeof(CustomEntry), Xamarin.Forms.Color.Transparent,
            Xamarin.Forms.BindingMode.OneWay
        );

        public Xamarin.Forms.Color BorderColor
        {
            get => (Xamarin.Forms.Color) GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
    }
}
