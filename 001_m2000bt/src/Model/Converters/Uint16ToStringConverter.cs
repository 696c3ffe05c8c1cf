/*
 * Binding converter that shows ushort values as text and parses edited text back into a ushort.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace m2000bt.Model.Converters
{
    /// <summary>
    /// convertit un ushort en chaine et inversement
    /// </summary>
    public class Uint16ToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values of any other type, including null, pass through unchanged.
            if (value is ushort)
            {
                return value.ToString();
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ushort result;
            // TryParse fails on null, on non-string input, on negatives and on values above 65535
            // such as "70000"; the raw value is then returned instead of an exception being
            // thrown.
            if (ushort.TryParse(value as string, out result))
            {
                return result;
            }
            return value;
        }
    }
}
