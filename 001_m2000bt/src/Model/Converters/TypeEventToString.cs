/*
 * Shows an event type as its message from S_EvenementsMessage, using the enum's numeric value as
 * the array index; ConvertBack parses a string as a DateTime.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using m2000bt.Model.Base;
using static m2000bt.Model.FicLangue;


namespace m2000bt.Model.Converters
{
    public class TypeEventToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ConstEvenement.Event)
            {
                // Convert.ToByte throws OverflowException for an enum value outside 0–255, and the
                // array needs an entry at every value used.
                return S_EvenementsMessage[System.Convert.ToByte((ConstEvenement.Event)value)];
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                return DateTime.Parse(value as string);
            }
            return value;
        }

    }
}
