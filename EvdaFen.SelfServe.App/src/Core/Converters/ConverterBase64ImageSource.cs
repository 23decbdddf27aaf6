/*
 * Turns a base64 string from the binding source into a Xamarin.Forms image source. A null value
 * gives no image, and converting back throws.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace EvdaFen.SelfServe.App.Core.Converters
{
    public class ConverterBase64ImageSource : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            var image = (string)value;
            if (image == null)
            {
                return null;
            }

            // Decoding happens once, here. The stream factory below wraps the same bytes in a new
            // MemoryStream each time the image source asks for one.
            var imageBytes = System.Convert.FromBase64String(image);
            return ImageSource.FromStream(() => new MemoryStream(imageBytes));
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
