/*
 * Formats a DateTime as a 24-hour time of day for display and parses a string back into a
 * DateTime; other values pass through.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using m2000bt.Model.Base;


namespace m2000bt.Model.Converters
{
    public class HeureHistoriqueToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("HH:mm:ss");
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                // DateTime.Parse uses the current culture and throws FormatException on text it
                // cannot read.
                return DateTime.Parse(value as string);
            }
            return value;
        }

    }
}
