/*
 * Maps a channel byte to its localized label in S_CanauxUtilisateurs and back, so a bound picker
 * can show names while the model keeps the byte. A value that is not a byte, or not a string on
 * the way back, passes through unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using m2000bt.Model.Base;
using static m2000bt.Model.Constantes.ConfGroup_Cst;
using static m2000bt.Model.FicLangue;


namespace m2000bt.Model.Converters
{
    public class CanalStringToNumByte : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is byte)
            {
                // The byte is not used as an index. 0 and 1 take entries 0 and 1, then each
                // doubling takes the next entry: 2→2, 4→3, 8→4, 16→5, 32→6. Any other byte, such
                // as 3, shows as an empty string.
                switch ((byte)(value))
                {
                    case 0:
                        return S_CanauxUtilisateurs[0];
                    case 1:
                        return S_CanauxUtilisateurs[1];
                    case 2:
                        return S_CanauxUtilisateurs[2];
                    case 4:
                        return S_CanauxUtilisateurs[3];
                    case 8:
                        return S_CanauxUtilisateurs[4];
                    case 16:
                        return S_CanauxUtilisateurs[5];
                    case 32:
                        return S_CanauxUtilisateurs[6];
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
                // Reverses the table by exact string match and restores the single-bit value, so
                // entry 4 gives 8; an unknown string gives 0.
                if ((string)value == S_CanauxUtilisateurs[0]) { return (byte)0; }
                else if ((string)value == S_CanauxUtilisateurs[1]) { return (byte)1; }
                else if ((string)value == S_CanauxUtilisateurs[2]) { return (byte)2; }
                else if ((string)value == S_CanauxUtilisateurs[3]) { return (byte)4; }
                else if ((string)value == S_CanauxUtilisateurs[4]) { return (byte)8; }
                else if ((string)value == S_CanauxUtilisateurs[5]) { return (byte)16; }
                else if ((string)value == S_CanauxUtilisateurs[6]) { return (byte)32; }
                else { return 0; }
            }
            return value;
        }

    }

}
