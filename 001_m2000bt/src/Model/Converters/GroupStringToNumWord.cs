/*
 * Shows a group by name and turns a chosen name back into a group number. The group list is read
 * from the shared ConfigCentralePartage instance at each call, so the names follow the current
 * configuration.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using m2000bt.Model.Base;
using m2000bt.Model.Data.ConfigurationCentrale;
using static m2000bt.Model.Constantes.ConfGroup_Cst;
using System.Linq;


namespace m2000bt.Model.Converters
{
    public class GroupStringToNumWord : IValueConverter
    {
        private ConfigCentralePartage _currconfig = ConfigCentralePartage.Instance;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is UInt16)
            {
                // The number is used as a position in _confGroups, not matched against
                // _numGroupMemoire: 2 returns the third group's name, and 2 with only two groups
                // returns "erro".
                if (_currconfig._groups._confGroups.Count > (UInt16)value)
                {
                    return _currconfig._groups._confGroups.ElementAt((UInt16)(value))._nom;
                }
                else
                {
                    return "erro";
                }
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                // Returns _numGroupMemoire of the first group whose name matches, or 255 when none
                // does; a round trip keeps the number only where a group's position equals its
                // _numGroupMemoire.
                foreach (ConfGroup _confGroup in _currconfig._groups._confGroups)
                {
                    if ((string)value == _confGroup._nom)
                    {
                        return _confGroup._numGroupMemoire;
                    }
                }
                return (UInt16)255;
            }
            return value;
        }


    }
}
