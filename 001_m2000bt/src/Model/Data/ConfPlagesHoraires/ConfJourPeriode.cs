/*
 * Holds two lists of dated entries, single days and start-to-end periods, and converts them to and
 * from a flat byte list. A day is four bytes: an enable flag, the day, the month and the year
 * minus 2000. A year byte of 0 marks the entry as permanent. A period uses the same layout for its
 * start, followed by the day, month and year of its end. JoursToBytes puts the day count in front,
 * but PeriodesToBytes writes no count, so FromBytes reads the count, then the days, then a fixed
 * number of periods placed directly after them. Copying takes the lists from a clone made by
 * FuncStatic.Clone.
 */
using System.Collections.Generic;
using System.Linq;

namespace m2000bt.Model.Data.ConfPlagesHoraires
{
    public class ConfJoursPeriodes
    {
        /// <summary>
        /// PeriodesToBytes writes these with no count in front, so a reader expects the fixed
        /// number that initPeriodes creates and FromBytes reads.
        /// </summary>
        public ObjetModifie.MList<ConfPeriode> _periodesList;
        public ObjetModifie.MList<ConfJour> _joursList;

        /// <summary>
        /// Both lists start empty. initPeriodes or FromBytes fills them, and both append to
        /// whatever the lists already hold.
        /// </summary>
        public ConfJoursPeriodes()
        {
            _joursList = new ObjetModifie.MList<ConfJour>();
           _periodesList = new ObjetModifie.MList<ConfPeriode>();

            
        }

        /// <summary>
        /// Appends NB_MAX_PERIODES_FERIER_SPECIAUX default periods, each disabled and dated today.
        /// Call it on an empty list: a second call doubles the list, and PeriodesToBytes would then
        /// write more periods than FromBytes reads back.
        /// </summary>
        public void initPeriodes()
        {
            //init des cinq plages
            for (byte i = 0; i < Model.Constantes.PlgHoraire_Cst.NB_MAX_PERIODES_FERIER_SPECIAUX; i++)
            {
                _periodesList.Add(new ConfPeriode());
            }
        }
        /// <summary>
        /// Builds the copy from a clone of the source made by FuncStatic.Clone and takes that
        /// clone's two lists.
        /// </summary>
        public ConfJoursPeriodes(ConfJoursPeriodes confjp)
        {
            ConfJoursPeriodes tmp = Model.Constantes.FuncStatic.Clone<ConfJoursPeriodes>(confjp);
            _periodesList = tmp._periodesList;
            _joursList = tmp._joursList;

        }

        /// <summary>
        /// Replaces both lists with those of a clone of the source; the current entries are
        /// dropped, not merged.
        /// </summary>
        public void copyFrom(ConfJoursPeriodes confjp)
        {
            ConfJoursPeriodes tmp = Model.Constantes.FuncStatic.Clone<ConfJoursPeriodes>(confjp);
            _periodesList = tmp._periodesList;
            _joursList = tmp._joursList;

        }

        /// <summary>
        /// Writes one count byte, then each day's bytes in list order. For example, two days give 1
        /// + 2×4 = 9 bytes. The count is cast to byte, so a list of more than 255 days would wrap
        /// the count.
        /// </summary>
        public List<byte> JoursToBytes()
        {
            List<byte> temp = new List<byte>();
            //octet 1 nbjours permanent 
            temp.Add((byte)_joursList.Count);

            foreach (ConfJour j in _joursList)
            {
                temp.AddRange(j.ToBytes());
            }
            return temp;
        }

        /// <summary>
        /// Concatenates the seven bytes of each period with no leading count, so three periods give
        /// 21 bytes.
        /// </summary>
        public List<byte> PeriodesToBytes()
        {

            List<byte> temp = new List<byte>();
            //7 octets par periode

            foreach (ConfPeriode p in _periodesList)
            {
                temp.AddRange(p.ToBytes());
            }

            return temp;
        }

        public string ToSaveFile()
        {
            return "";
        }
        public string ToSaveFile2()
        {
            return "";
        }
        /// <summary>
        /// Expects data[0] to hold the day count, the days packed from index 1, and the fixed
        /// number of periods right after the last day. Example with four-byte days and a count of
        /// 2: the days are read from 1–4 and 5–8, tmp becomes 9, and the periods start at index 9.
        /// Entries are appended to the existing lists, and a list that is too short makes GetRange
        /// throw.
        /// </summary>
        public void FromBytes(List<byte> data)
        {
            //lecture des jours puis remplissage des 5 plages
            byte cpt = 0;
            int tmp = 0;
            byte tmp1 = 0;
            byte nbjoursper;
            nbjoursper = data.ElementAt(0);

            //lecture des jours
            for (cpt = 0; cpt < nbjoursper; cpt++)
            {
                ConfJour jr = new ConfJour();
                jr.FromBytes(data.GetRange((cpt * Model.Constantes.PlgHoraire_Cst.NB_BYTE_TRANSFERT_JOUR) + 1, Model.Constantes.PlgHoraire_Cst.NB_BYTE_TRANSFERT_JOUR));
                _joursList.Add(jr);
            }
            // When the loop ends, cpt equals nbjoursper, so tmp is the index of the first period
            // byte.
            tmp = (cpt * Model.Constantes.PlgHoraire_Cst.NB_BYTE_TRANSFERT_JOUR) + 1;
            //lecture des 5 plages periodes
           
            for (tmp1 = 0; tmp1 < Model.Constantes.PlgHoraire_Cst.NB_MAX_PERIODES_FERIER_SPECIAUX; tmp1++)
            {
                ConfPeriode per = new ConfPeriode();
                per.FromBytes(data.GetRange((tmp1 * Model.Constantes.PlgHoraire_Cst.NB_BYTE_TRANSFERT_PERIODE)+ tmp , Model.Constantes.PlgHoraire_Cst.NB_BYTE_TRANSFERT_PERIODE));
              
                _periodesList.Add(per);
            }
        }
    }
    /// <summary>
    /// A date range with enable and permanent flags, carried as seven bytes: enable, then the start
    /// day, month and year, then the end day, month and year.
    /// </summary>
    public class ConfPeriode
    {
        public System.DateTime _jourDebut;
        public System.DateTime _jourFin;
        public bool _enable;
        public bool _permanent;
        public ConfPeriode()
        {
            // Both dates default to today, so a new period covers a single day.
            _jourDebut = _jourFin = System.DateTime.Today;
            _enable = false;
            _permanent = false;
        }

        public ConfPeriode(System.DateTime datedebut, System.DateTime datedefin, bool enable, bool permanent)
        {
            _jourDebut = datedebut;
            _jourFin = datedefin;
            _enable = enable;
            _permanent = permanent;
        }

        /// <summary>
        /// Each year is sent as its offset from 2000, so year 2000 + n is sent as n. A permanent
        /// period sends 0 for both years. The offset is cast to byte, so years outside 2000–2255
        /// wrap.
        /// </summary>
        public List<byte> ToBytes()
        {

            List<byte> temp = new List<byte>();

            temp.Add(System.Convert.ToByte(_enable));
            temp.Add((byte)_jourDebut.Day);
            temp.Add((byte)_jourDebut.Month);
            if (_permanent == true)
            {
                temp.Add(0);
            }
            else
            {
                temp.Add((byte)(_jourDebut.Year - 2000));
            }
            temp.Add((byte)_jourFin.Day);
            temp.Add((byte)_jourFin.Month);

            if (_permanent == true)
            {
                temp.Add(0);
            }
            else
            {
                temp.Add((byte)(_jourFin.Year - 2000));

            }

            return temp;
        }

        /// <summary>
        /// Reads the enable flag, then the start and end dates. If a byte is missing or the values
        /// make no valid date, the catch sets both dates to the DATA_ERR day, month and year. In
        /// that case _enable, and _permanent if it was already set, keep the values read so far.
        /// </summary>
        public void FromBytes(List<byte> data)
        {
            ushort ptr = 0;
            byte tmpd = 0, tmpm = 0, tmpy = 0;
            _enable = System.Convert.ToBoolean(data.ElementAt(ptr++));
            try { 
                tmpd = data.ElementAt(ptr++);
                tmpm = data.ElementAt(ptr++);
                tmpy = data.ElementAt(ptr++);
                // Only the start year sets the flag, and a start year of 0 decodes as year 2000.
                // The end year byte is never tested for 0.
                if (tmpy == 0)
                {
                    _permanent = true;
                }
                else
                {
                    _permanent = false;
                }
                _jourDebut = new System.DateTime(tmpy + 2000, tmpm, tmpd);
                tmpd = data.ElementAt(ptr++);
                tmpm = data.ElementAt(ptr++);
                tmpy = data.ElementAt(ptr++);
                _jourFin = new System.DateTime(tmpy + 2000, tmpm, tmpd);
            }
            catch
            {
                tmpd = Model.Constantes.PlgHoraire_Cst.DATA_ERR_J;
                tmpm = Model.Constantes.PlgHoraire_Cst.DATA_ERR_M;
                tmpy = Model.Constantes.PlgHoraire_Cst.DATA_ERR_A;
                _jourDebut = new System.DateTime(tmpy + 2000, tmpm, tmpd);
                _jourFin = new System.DateTime(tmpy + 2000, tmpm, tmpd);

            }

        }


    }
    /// <summary>
    /// A single date with enable and permanent flags, carried as four bytes: enable, day, month and
    /// year minus 2000.
    /// </summary>
    public class ConfJour
    {
        public System.DateTime _jour;
        public bool _enable;
        public bool _permanent;

        /// <summary>
        /// _jour keeps the default DateTime here, whereas ConfPeriode starts its dates at today.
        /// </summary>
        public ConfJour()
        {
            _enable = false;
            _permanent = false;
        }

        public ConfJour(System.DateTime date, bool enable, bool permanent)
        {
            _jour = date;
            _enable = enable;
            _permanent = permanent;
        }
        /// <summary>
        /// Writes the year byte as 0 when the day is permanent; otherwise it writes the year minus
        /// 2000, cast to byte.
        /// </summary>
        public List<byte> ToBytes()
        {

            List<byte> temp = new List<byte>();

            temp.Add(System.Convert.ToByte(_enable));
            temp.Add((byte)_jour.Day);
            temp.Add((byte)_jour.Month);
            if (_permanent == true)
            {
                temp.Add(0);
            }
            else
            {
                temp.Add((byte)(_jour.Year - 2000));
            }
            return temp;
        }

        /// <summary>
        /// Decodes the same way as a ConfPeriode start date. Here the enable read is inside the
        /// try, so a missing first byte also leads to the DATA_ERR date.
        /// </summary>
        public void FromBytes(List<byte> data)
        {
            ushort ptr = 0;
            byte tmpd = 0, tmpm = 0, tmpy = 0;
            try
            {
                _enable = System.Convert.ToBoolean(data.ElementAt(ptr++));
                tmpd = data.ElementAt(ptr++);
                tmpm = data.ElementAt(ptr++);
                tmpy = data.ElementAt(ptr++);
                if (tmpy == 0)
                {
                    _permanent = true;
                }
                else
                {
                    _permanent = false;
                }
                _jour = new System.DateTime(tmpy + 2000, tmpm, tmpd);
            }
            catch
            {
                tmpd = Model.Constantes.PlgHoraire_Cst.DATA_ERR_J;
                tmpm = Model.Constantes.PlgHoraire_Cst.DATA_ERR_M;
                tmpy = Model.Constantes.PlgHoraire_Cst.DATA_ERR_A;
                _jour = new System.DateTime(tmpy + 2000, tmpm, tmpd);
            }

            //1 activé
            //2 numéro du jour
            //3 mois
            //4 annee
        }
    }

   
}
