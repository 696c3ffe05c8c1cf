/*
 * Keeps four relay configurations but transfers only as many as the central unit's mode allows:
 * two for NOMAD, four for MASTER and none for any other mode. ToByte and FromByte derive that
 * count the same way, so writer and reader agree on how many relays the byte list holds.
 */
using System.Collections.Generic;
using System.Linq;
using m2000bt.Model.ObjetModifie;
using m2000bt.Model.Constantes;

namespace m2000bt.Model.Data.ConfigurationCentrale
{

    public class ConfAllRelais
    {
        public ObjetModifie.MList<ConfRelais> _confRelais;

        public ConfAllRelais()
        {
            _confRelais = new ObjetModifie.MList<ConfRelais>();
            //init des relais
            for (byte i = 0; i < 4; i++)
            {
                _confRelais.Add(new ConfRelais());
            }
        }

        /// <summary>
        /// Concatenates the first maxrelais entries, so NOMAD writes only relays 0 and 1, and any
        /// other mode returns an empty list.
        /// </summary>
        public List<byte> ToByte(ObjetModifie.ConfModeCentrale modecentrale)
        {
            List<byte> temp = new List<byte>();
            //on copie les relais en fonction de l'utilisation
            byte maxrelais = 0;
            
            if (modecentrale.ModeEnum == ConfCentrale_Cst.E_ModeM2000.NOMAD)
            {
                maxrelais = 2;
            }
            else if (modecentrale.ModeEnum == ConfCentrale_Cst.E_ModeM2000.MASTER)
            {
                maxrelais = 4;
            }
            else
            {
                maxrelais = 0;
            }
            for (byte i = 0; i < maxrelais; i++)
            {
                temp.AddRange(_confRelais.ElementAt(i).ToByte());
            }
            return temp;
        }

        public string ToSaveFile()
        {
            string tmp = "";
            return tmp;
        }

        /// <summary>
        /// Each relay is read from eight bytes at offset i × 8, so MASTER needs 32 bytes and NOMAD
        /// 16. Decoded relays replace entries by index, and relays beyond maxrelais keep their
        /// previous values.
        /// </summary>
        public void FromByte(List<byte> data, ObjetModifie.ConfModeCentrale modecentrale)
        {
            byte maxrelais = 0;
           
            if (modecentrale.ModeEnum == ConfCentrale_Cst.E_ModeM2000.NOMAD)
            {
                maxrelais = 2;
            }
            else if (modecentrale.ModeEnum == ConfCentrale_Cst.E_ModeM2000.MASTER)
            {
                maxrelais = 4;
            }
            else
            {
                maxrelais = 0;
            }
            for (byte i = 0; i < maxrelais; i++)
            {
                ConfRelais rel = new ConfRelais();
                rel.FromByte(data.GetRange(i * 8, 8));
                _confRelais.ReplaceAt(i, rel);
            }
        }
    }


}
