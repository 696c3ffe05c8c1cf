/*
 * Models a weekly schedule: a list of days, each holding a fixed number of time slices with a
 * start, an end and an enable flag, plus a name, a number, a schedule enable flag and a display
 * type. initPlageHoraire builds the full grid of default slices. InitPermanent and
 * remplirPlageHoraire replace slices in that grid, so the grid must be built first. ToByte writes
 * four bytes per slice, with flags packed in the high bits of the hour bytes, followed by a
 * length-prefixed name. FromByte reads the same layout but first reads a number byte; ToByte
 * starts directly with the slices.
 */
using m2000bt.Model.Constantes;
using System.Collections.Generic;
using System.Linq;
using System;

namespace m2000bt.Model.Data.ConfPlagesHoraires
{
    public class PlageHoraire
    {
        /// <summary>
        /// Indexed as _plage[day][slice]. remplirPlageHoraire treats days below
        /// NB_JOUR_DANS_LA_SEMAINE as one group and the rest as another.
        /// </summary>
        public ObjetModifie.MList<ObjetModifie.MList<TrancheHoraire>> _plage { get; set; }
        public string _nom { get; set; }
        public byte _numero { get; set; }
        public bool _isEnable { get; set; }
        /// <summary>
        /// A two-bit value stored in bits 6–7 of the first slice's end-hour byte.
        /// </summary>
        public byte _typeAffichagePlageHoraire;
        public PlageHoraire()
        {

        }
        /// <summary>
        /// Takes every field from a clone made by FuncStatic.Clone, not from plghor itself.
        /// </summary>
        public PlageHoraire(PlageHoraire plghor)
        {
            PlageHoraire temp = Model.Constantes.FuncStatic.Clone<PlageHoraire>(plghor);

            _plage = temp._plage;
            _nom = temp._nom;
            _numero = temp._numero;
            _isEnable = temp._isEnable;
            _typeAffichagePlageHoraire = temp._typeAffichagePlageHoraire;
        }

        public void copyFrom(PlageHoraire plghor)
        {

            PlageHoraire temp = FuncStatic.Clone<PlageHoraire>(plghor);

            _plage = temp._plage;
            _nom = temp._nom;
            _numero = temp._numero;
            _isEnable = temp._isEnable;
            _typeAffichagePlageHoraire = temp._typeAffichagePlageHoraire;
        }
        /// <summary>
        /// Builds NB_MAX_JOUR_PLAGE_HORAIRE days of NB_MAX_TRANCHE_HORAIRE slices. Each slice is a
        /// separate copy of TrancheHoraireDefaut made with the copy constructor, so editing a slice
        /// leaves the default unchanged.
        /// </summary>
        public void initPlageHoraire()
        {
            _plage = new ObjetModifie.MList<ObjetModifie.MList<TrancheHoraire>>(PlgHoraire_Cst.NB_MAX_JOUR_PLAGE_HORAIRE);
            _nom = FicLangue.S_PlageHoraire;
            _numero = 0;
            _isEnable = true;
            _typeAffichagePlageHoraire = 0;

            for (byte i = 0; i < PlgHoraire_Cst.NB_MAX_JOUR_PLAGE_HORAIRE; i++)
            {
                _plage.Add(new ObjetModifie.MList<TrancheHoraire>());
                for (byte j = 0; j < PlgHoraire_Cst.NB_MAX_TRANCHE_HORAIRE; j++)
                {
                    _plage.ElementAt(i).Add(new TrancheHoraire(PlgHoraire_Cst.TrancheHoraireDefaut));
                }
            }
        }

        public string ToSaveFile()
        {

            return "";
        }

        /// <summary>
        /// After the number byte, each slice takes four bytes. Byte 1 holds the slice enable in bit
        /// 7 and the start hour in bits 0–5. Byte 2 holds the start minutes, byte 3 the end hour in
        /// bits 0–5, and byte 4 the end minutes. The first slice also carries the schedule enable
        /// in bit 6 of byte 1 and the display type in bits 6–7 of byte 3. For example, 0xC8 in byte
        /// 1 gives an enabled slice, an enabled schedule and a start hour of 8. ptr is a byte, so
        /// the whole record must fit in 256 bytes.
        /// </summary>
        public void FromByte(List<byte> data)
        {
            byte ptr = 0;
            _numero = data.ElementAt(ptr++);
            _plage = new ObjetModifie.MList<ObjetModifie.MList<TrancheHoraire>>();
            for (byte i = 0; i < PlgHoraire_Cst.NB_MAX_JOUR_PLAGE_HORAIRE; i++)
            {
                ObjetModifie.MList<TrancheHoraire> tmp = new ObjetModifie.MList<TrancheHoraire>();
                for (byte j = 0; j < PlgHoraire_Cst.NB_MAX_TRANCHE_HORAIRE; j++)
                {
                    TrancheHoraire tmp1 = new TrancheHoraire();

                    if ((j == 0) && (i == 0))
                    {

                        _isEnable = Convert.ToBoolean((data.ElementAt(ptr) >> 6) & 0x01);
                    }
                    // Shifting by 7 leaves only bit 7, so no mask is needed.
                    tmp1._isEnable = Convert.ToBoolean((data.ElementAt(ptr) >> 7));
                    // C# evaluates arguments left to right, so the hour byte is read before the
                    // minute byte. The hour keeps only its low six bits; the minutes are taken
                    // whole.
                    tmp1._debut = new TimeSpan(data.ElementAt(ptr++) & 0x3F, data.ElementAt(ptr++), 0);

                    if ((j == 0) && (i == 0))
                    {
                        _typeAffichagePlageHoraire = (byte)((data.ElementAt(ptr) >> 6) & 0x03); ;
                    }

                    tmp1._fin = new TimeSpan(data.ElementAt(ptr++) & 0x3F, data.ElementAt(ptr++), 0);

                    tmp.Add(tmp1);
                }
                _plage.Add(tmp);
            }

            // The name is a length byte followed by one byte per character, each widened to char.
            byte strLength = data.ElementAt(ptr++);
            char[] tmp_name = new char[strLength];
            for (byte i = 0; i < strLength; i++)
            {
                tmp_name[i] = (char)data.ElementAt(ptr++);
            }

            _nom = new string(tmp_name);
        }

        /// <summary>
        /// Walks the days, then the slices, in order. cpt1 and cpt2 are both 0 only for the very
        /// first slice, so only that slice carries the schedule enable and display type bits. cpt2
        /// keeps counting across days, and the test still matches only the first slice.
        /// </summary>
        public List<byte> ToByte()
        {
            List<byte> dataout = new List<byte>();

            byte tmpcalc = 0;
            byte tmp = 0;
            byte cpt1 = 0;
            byte cpt2 = 0;
            byte TypeAffichage;

            foreach (ObjetModifie.MList<TrancheHoraire> pld in _plage)
            {
                foreach (TrancheHoraire pldh in pld)
                {
                    if ((cpt1 == 0) && (cpt2 == 0))
                    {
                        // Hours are ORed in without a mask, so they must stay below 64 to leave
                        // the flag bits alone. For example, an enabled schedule and slice starting
                        // at 8h give 0x80 | 0x40 | 8 = 0xC8.
                        tmpcalc = (byte)((Convert.ToByte(_isEnable) << 6) | (pldh._debut.Hours) | (Convert.ToByte(pldh._isEnable) << 7));
                    }
                    else
                    {
                        tmpcalc = (byte)((Convert.ToByte(pldh._isEnable) << 7) | (pldh._debut.Hours));
                    }
                    dataout.Add(tmpcalc);
                    dataout.Add((byte)pldh._debut.Minutes);
                    if ((cpt1 == 0) && (cpt2 == 0))
                    {
                        TypeAffichage = _typeAffichagePlageHoraire;
                    }
                    else
                    {
                        TypeAffichage = 0;
                    }
                    // The display type sits in bits 6–7 above the end hour. A type above 3 is cut
                    // off by the byte cast.
                    tmp = (byte)((TypeAffichage << 6) |  (byte)pldh._fin.Hours);
                    dataout.Add(tmp);
                    dataout.Add((byte)pldh._fin.Minutes);
                    cpt2++;
                }
                cpt1++;
            }

            // The length and each character are cast to byte, so names longer than 255 characters,
            // or characters above 0xFF, lose data.
            dataout.Add((byte)this._nom.Length);

            foreach (char nom in this._nom)
            {
                dataout.Add((byte)nom);
            }

            return dataout;
        }

        /// <summary>
        /// Overwrites every slice of every day with a copy of TrancheHoraireToujoursValide, using
        /// the grid that initPlageHoraire or FromByte has already filled.
        /// </summary>
        public void InitPermanent()
        {
            _nom = "Plage Permanente";
            //init les plages permanentes
            for (byte i = 0; i < PlgHoraire_Cst.NB_MAX_JOUR_PLAGE_HORAIRE; i++)
            {
                for (byte j = 0; j < PlgHoraire_Cst.NB_MAX_TRANCHE_HORAIRE; j++)
                {
                    _plage.ElementAt(i).ReplaceAt(j, new TrancheHoraire(PlgHoraire_Cst.TrancheHoraireToujoursValide));
                }
            }
        }

        /// <summary>
        /// Mode 0 replaces one slice of day selectionPlage. Mode 1 replaces slice selectionTranche
        /// on days 0 to NB_JOUR_DANS_LA_SEMAINE−1, and mode 2 on the remaining days up to
        /// NB_MAX_JOUR_PLAGE_HORAIRE. Any other mode does nothing. The same TrancheHoraire instance
        /// goes into every targeted day, so changing it later changes all of them.
        /// </summary>
        public void remplirPlageHoraire(byte mode, byte selectionPlage, byte selectionTranche, TimeSpan debut, TimeSpan fin, bool isenable)
        {
            TrancheHoraire intervalle;

            intervalle = new TrancheHoraire(debut, fin, isenable);
            switch (mode)
            {
                case 0: //unique
                    _plage.ElementAt(selectionPlage).ReplaceAt(selectionTranche, intervalle);
                    break;
                case 1://semaine
                    for (byte i = 0; i < PlgHoraire_Cst.NB_JOUR_DANS_LA_SEMAINE; i++)
                    {
                        _plage.ElementAt(i).ReplaceAt(selectionTranche, intervalle);
                    }
                    break;

                case 2: //weekend
                    for (byte i = PlgHoraire_Cst.NB_JOUR_DANS_LA_SEMAINE; i < PlgHoraire_Cst.NB_MAX_JOUR_PLAGE_HORAIRE; i++)
                    {
                        _plage.ElementAt(i).ReplaceAt(selectionTranche, intervalle);
                    }
                    break;

            
            }


        }
    }

    /// <summary>
    /// One slice: start, end and enable. The copy constructor makes a separate object with the same
    /// three values.
    /// </summary>
    public class TrancheHoraire
    {
        public TimeSpan _debut { get; set; }
        public TimeSpan _fin { get; set; }
        public bool _isEnable { get; set; }
        public TrancheHoraire()
        {

        }
        public TrancheHoraire(TimeSpan debut, TimeSpan fin, bool isenable)
        {
            _debut = debut;
            _fin = fin;
            _isEnable = isenable;
        }

        public TrancheHoraire(TrancheHoraire tranche)
        {
            _debut = tranche._debut;
            _fin = tranche._fin;
            _isEnable = tranche._isEnable;
        }
    }
}
