/*
 * Builds a group caption by putting S_Groupe before the identifier-type label, and maps a caption
 * back to an identifier type.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using m2000bt.Model.Base;
using static m2000bt.Model.Constantes.ConfGroup_Cst;
using static m2000bt.Model.FicLangue;


namespace m2000bt.Model.Converters
{
    public class TypeIdentifiantToGroupString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The check is on the target type, not the value: the enum cast throws
            // InvalidCastException for a value of another type, and every value other than BADGE
            // and EMETTEUR, including undefined ones, gets the third label.
            if (targetType == typeof(string))
            {
                if ((E_TypeIdentifiant)(value) == E_TypeIdentifiant.BADGE)
                {
                    return S_Groupe + S_TypeGroupString[0];
                }
                else if ((E_TypeIdentifiant)(value) == E_TypeIdentifiant.EMETTEUR)
                {
                    return S_Groupe + S_TypeGroupString[1];
                }
                else
                {
                    return S_Groupe + S_TypeGroupString[2];
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                // Only the BADGE caption is recognised; every other string yields EMETTEUR.
                if ((value as string) == S_Groupe + S_TypeGroupString[0])
                {
                    return E_TypeIdentifiant.BADGE;
                }
                else { return E_TypeIdentifiant.EMETTEUR; }
            }
            return value;
        }


    }
}
