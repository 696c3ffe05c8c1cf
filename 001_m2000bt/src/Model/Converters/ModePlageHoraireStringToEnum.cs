/*
 * Converts between the three E_modeAffPlage display modes and their localized labels in
 * S_ModeAffichagePlageHoraireAllString, with enum and array order kept aligned: INDEPENDENT is
 * entry 0, SEMAINE_COURTE entry 1 and SEMAINE_LONGUE entry 2. The class has no access modifier, so
 * it is internal to its assembly.
 */
using System;
using System.Globalization;
using static m2000bt.Model.FicLangue;
using static m2000bt.Model.Constantes.PlgHoraire_Cst;
using Xamarin.Forms;

namespace m2000bt.Model.Converters
{
    class ModePlageHoraireStringToEnum : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is E_modeAffPlage)
            {
                // An enum value that is none of the three named members shows as an empty string.
                if ((E_modeAffPlage)(value) == E_modeAffPlage.INDEPENDENT)
                {
                    return S_ModeAffichagePlageHoraireAllString[0];
                }
                else if ((E_modeAffPlage)(value) == E_modeAffPlage.SEMAINE_COURTE)
                {
                    return S_ModeAffichagePlageHoraireAllString[1];
                }
                else if ((E_modeAffPlage)(value) == E_modeAffPlage.SEMAINE_LONGUE)
                {
                    return S_ModeAffichagePlageHoraireAllString[2];
                }
                else
                {
                    return "";
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                // Labels are matched exactly, in array order; an unknown string returns the byte
                // 0.
                if ((value as string) == S_ModeAffichagePlageHoraireAllString[0])
                {
                    return E_modeAffPlage.INDEPENDENT;
                }
                else if ((value as string) == S_ModeAffichagePlageHoraireAllString[1])
                {
                    return E_modeAffPlage.SEMAINE_COURTE;
                }
                else if ((value as string) == S_ModeAffichagePlageHoraireAllString[2])
                {
                    return E_modeAffPlage.SEMAINE_LONGUE;
                }
                else
                {
                    return (byte)(0);
                }
            }
            return value;
        }
    }
}
