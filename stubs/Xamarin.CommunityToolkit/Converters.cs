// Stand-in for Xamarin.CommunityToolkit (not served): the value converters the app's XAML and pages use.
// All but InvertedBoolConverter and EnumToIntConverter convert one way only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Converters
{
    /// <summary>
    /// true becomes false and false becomes true, both ways.
    /// </summary>
    public class InvertedBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b)
            {
                return !b;
            }

            throw new ArgumentException("Value is not a bool.", nameof(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }

    /// <summary>
    /// Whether the value equals the converter parameter (with no parameter: whether it is null).
    /// </summary>
    public class EqualConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("EqualConverter converts one way only.");
        }
    }

    /// <summary>
    /// Whether the value differs from the converter parameter.
    /// </summary>
    public class NotEqualConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("NotEqualConverter converts one way only.");
        }
    }

    /// <summary>
    /// Whether the enum value is the enum member given as the converter parameter.
    /// </summary>
    public class EnumToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Enum))
            {
                throw new ArgumentException("Value is not an enum.", nameof(value));
            }

            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("EnumToBoolConverter converts one way only.");
        }
    }

    /// <summary>
    /// An enum value to its number, and a number back to the member of the target enum type.
    /// </summary>
    public class EnumToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Enum))
            {
                throw new ArgumentException("Value is not an enum.", nameof(value));
            }

            return System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Enum.ToObject(targetType, System.Convert.ToInt32(value, CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Whether the value is null or an empty string.
    /// </summary>
    public class IsNullOrEmptyConverter : IValueConverter
    {
        internal static bool IsNullOrEmpty(object value)
        {
            return value == null || (value is string text && text.Length == 0);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsNullOrEmpty(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("IsNullOrEmptyConverter converts one way only.");
        }
    }

    /// <summary>
    /// Whether the value is neither null nor an empty string.
    /// </summary>
    public class IsNotNullOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !IsNullOrEmptyConverter.IsNullOrEmpty(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("IsNotNullOrEmptyConverter converts one way only.");
        }
    }

    /// <summary>
    /// Whether the sequence is null or holds no items.
    /// </summary>
    public class ListIsNullOrEmptyConverter : IValueConverter
    {
        internal static bool IsNullOrEmpty(object value)
        {
            if (value == null)
            {
                return true;
            }

            if (value is IEnumerable sequence)
            {
                return !sequence.GetEnumerator().MoveNext();
            }

            throw new ArgumentException("Value is not a sequence.", nameof(value));
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsNullOrEmpty(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ListIsNullOrEmptyConverter converts one way only.");
        }
    }

    /// <summary>
    /// Whether the sequence holds at least one item.
    /// </summary>
    public class ListIsNotNullOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !ListIsNullOrEmptyConverter.IsNullOrEmpty(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ListIsNotNullOrEmptyConverter converts one way only.");
        }
    }

    /// <summary>
    /// A ListView's ItemSelected arguments to the selected item.
    /// </summary>
    public class ItemSelectedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (value is SelectedItemChangedEventArgs args)
            {
                return args.SelectedItem;
            }

            throw new ArgumentException("Value is not SelectedItemChangedEventArgs.", nameof(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ItemSelectedEventArgsConverter converts one way only.");
        }
    }

    /// <summary>
    /// A ListView's ItemTapped arguments to the tapped item.
    /// </summary>
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            if (value is ItemTappedEventArgs args)
            {
                return args.Item;
            }

            throw new ArgumentException("Value is not ItemTappedEventArgs.", nameof(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("ItemTappedEventArgsConverter converts one way only.");
        }
    }

    /// <summary>
    /// Runs its converters in order, each on the previous one's result, all with the same parameter.
    /// </summary>
    public class MultiConverter : List<IValueConverter>, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Aggregate(value, (current, converter) => converter.Convert(current, targetType, parameter, culture));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("MultiConverter converts one way only.");
        }
    }
}
