/*
 * Holds NB_MAX_SESSION session configurations, created with default values, and serialises them by
 * concatenating each session's bytes in list order.
 */
using System.Collections.Generic;
using System.Linq;

namespace m2000bt.Model.Data.ConfigurationCentrale
{
    public class ConfAllSessions
    {
        public ObjetModifie.MList<ConfSession> _confSessions;

        public ConfAllSessions()
        {
            _confSessions = new ObjetModifie.MList<ConfSession>();
            //init des sessions
            for (byte i = 0; i < Model.Constantes.ConfSession_Cst.NB_MAX_SESSION; i++)
            {
                _confSessions.Add(new ConfSession());
            }
        }

        /// <summary>
        /// There is no count prefix, and each session's length depends on its name and password, so
        /// a reader must walk the sessions in order using their length bytes.
        /// </summary>
        public List<byte> ToByte()
        {
            List<byte> temp = new List<byte>();
            //on copie les 6 sessions

            for (byte i = 0; i < _confSessions.Count; i++)
            {
                temp.AddRange(_confSessions.ElementAt(i).ToByte());
            }
            return temp;
        }

      

    }
  

}
