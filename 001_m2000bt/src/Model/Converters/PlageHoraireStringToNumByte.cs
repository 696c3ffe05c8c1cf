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
                switch ((byte)(value))
                {
                    case 0:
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
                    case 255:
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
                if ((string)value == ChoixPlageHoraireFixeString[1]) { return (byte)(0); }
                else if ((string)value == ChoixPlageHoraireFixeString[0]) { return (byte)( 255); }
                else
                {
                    foreach (PlageHoraire _plgHor in _currconfig._plageHorairesList)
                    {
                        if ((string)value == _plgHor._nom)
                        {
                            return _plgHor._numero;
                        }
                    }
                    return (byte)(255);
                }
            }
            return value;
        }


    }


}
