/*
 * Shows a group's time-slot byte as a name and maps a chosen name back to the byte. Two fixed
 * choices come from ChoixPlageHoraireFixeString, and numbered slots are read from
 * _plageHorairesList of the shared ConfigCentralePartage instance at each call.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using m2000bt.Model.Base;
using m2000bt.Model.Data.ConfPlagesHoraires;
using static m2000bt.Model.Constantes.ConfGroup_Cst;
using static m2000bt.Model.FicLangue;
using System.Linq;


namespace m2000bt.Model.Converters
{
    public class PlageHoraireStringToNumByte : IValueConverter
    {
        private ConfigCentralePartage _currconfig = ConfigCentralePartage.Instance;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is byte)
            {
                // GROUP_PLAGE_JAMAIS and GROUP_PLAGE_PERMANENT share this switch with cases 1 to
                // 9, so they must be constants outside 1–9. Slot n is the list entry at position
                // n-1, so 3 gives the third slot's name; ElementAt throws if the list is shorter.
                switch ((byte)(value))
                {
                    case GROUP_PLAGE_JAMAIS:
                        return ChoixPlageHoraireFixeString[1];
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                        return _currconfig._plageHorairesList.ElementAt((byte)(value)-1)._nom;
                    case GROUP_PLAGE_PERMANENT:
                        return ChoixPlageHoraireFixeString[0];
                    default:
                        return "";
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                // The fixed labels are tested before slot names, so a slot named like one of them
                // maps to the constant; an unmatched name falls back to GROUP_PLAGE_PERMANENT.
                if ((string)value == ChoixPlageHoraireFixeString[1]) { return GROUP_PLAGE_JAMAIS; }
                else if ((string)value == ChoixPlageHoraireFixeString[0]) { return GROUP_PLAGE_PERMANENT; }
                else
                {
                    foreach (PlageHoraire _plgHor in _currconfig._plageHorairesList)
                    {
                        if ((string)value == _plgHor._nom)
                        {
                            return _plgHor._numero;
                        }
                    }
                    return GROUP_PLAGE_PERMANENT;
                }
            }
            return value;
        }


    }


}
