/*
 * Holds the group configurations, created as NB_MAX_GROUP default entries, and serialises them by
 * concatenating each group's bytes in list order.
 */
using System.Collections.Generic;
using System.Linq;

namespace m2000bt.Model.Data.ConfigurationCentrale
{
    public class ConfAllGroups
    {
        public ObjetModifie.MList<ConfGroup> _confGroups;

        public ConfAllGroups()
        {
            _confGroups = new ObjetModifie.MList<ConfGroup>();
            //init des groupes
            for (byte i = 0; i < Model.Constantes.ConfGroup_Cst.NB_MAX_GROUP; i++)
            {
                _confGroups.Add(new ConfGroup());
            }
        }

        /// <summary>
        /// No count or separator is written, so a reader must already know the number of groups and
        /// the size of each.
        /// </summary>
        public List<byte> ToByte()
        {
            List<byte> temp = new List<byte>();
            //on copie les 32 fichiers

            for (byte i = 0; i < _confGroups.Count; i++)
            {
                temp.AddRange(_confGroups.ElementAt(i).ToByte());
            }
            return temp;
        }
      
    }
}
