/*
 * Binds a group of radio buttons to one value. A button is checked when the value equals its
 * parameter, and checking it writes that parameter back.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Core.Converters
{
    public class RadioButtonCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing keeps the source unchanged when a button is unchecked, so only a
            // button turning checked writes a value.
            if (!value.Equals(true))
                return Binding.DoNothing;

            return parameter;
        }
    }
}
