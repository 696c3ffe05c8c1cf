/*
 * Turns a boolean into one of two localized labels from FicLangue for display, and turns a label
 * back into a boolean; values of any other type pass through unchanged in both directions.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using m2000bt.Model.Base;
using static m2000bt.Model.FicLangue;


namespace m2000bt.Model.Converters
{
    public class BooleanToString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                if ((bool)value == true)
                {
                    return S_Actif;
                }
                return S_Desactive;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                // Either S_Active or S_Actif counts as true; any other string, including
                // S_Desactive or an empty one, gives false.
                if ((value as string) == S_Active || (value as string) == S_Actif)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return value;
        }

    }
}
