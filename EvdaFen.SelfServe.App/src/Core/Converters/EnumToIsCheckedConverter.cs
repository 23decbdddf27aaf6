/*
 * Maps a bound value to a checked flag by comparing it with the binding parameter. Checking the
 * control writes that parameter back to the source.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Core.Converters
{
    public class EnumToIsCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return false;
            }

            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unchecking writes null back to the source rather than leaving it untouched.
            if (!value.Equals(true))
            {
                return null;
            }

            return parameter;
        }
    }
}
