/*
 * Turns a relay number from the history into its name from NomRelai; ConvertBack hands the value
 * back unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using m2000bt.Model.Base;
using static m2000bt.Model.FicLangue;


namespace m2000bt.Model.Converters
{
    public class RelaisHistoriqueToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed without a type check, so anything but a boxed byte throws
            // InvalidCastException; bytes 0–3 pick a name and any other byte shows as an empty
            // string.
            switch ((byte)(value))
            {
                    case 0:
                    return NomRelai[0];
                    case 1:
                    return NomRelai[1];
                    case 2:
                    return NomRelai[2];
                    case 3:
                    return NomRelai[3];
                default:
                    return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

    }
}
