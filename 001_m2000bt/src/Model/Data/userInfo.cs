using m2000bt.Model.Constantes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace m2000bt.Model.Data
{
    /// <summary>
    /// One central user. toByte writes the frame layout and FromBytes reads it back.
    /// </summary>
    public class UserInfo
    {
        //Nom, Prenom
        public string _nom;
        public string _prenom;
        public UInt32 _numeroId;
        public UInt32 _IndexMemoire; //Index de l'user en memoire central

        public byte _etatSynchro; // 0 non vérifié, 1 ok, 2 bof...
        public UInt16 _rollingCode; //Rolilng code utilisateur

        public byte _recyclant;
        public byte _codeCopie;

        public UInt16 _numGroup;

        public DateTime _finValidite;
        public bool _isPermanent;
        public UInt16 _numUserInsert; //Numero dans la liste des utilisateurs

        /// <summary>
        /// The user is permanent by default, so toByte does not send the _finValidite set to now.
        /// </summary>
        public UserInfo()
        {
            _nom = "";
            _prenom = "";
            _numeroId = 0;
            _etatSynchro = 0;
            _rollingCode = 0;
            _recyclant = 0;
            _codeCopie = 0;
            _numGroup = 0;
            _finValidite = System.DateTime.Now.ToLocalTime();
            _isPermanent = true;
            _numUserInsert = 1;
            _IndexMemoire = 0;
        }

        // Convert l'objet de classe _userinfo en trame SPI et suppression du checksum SPI
        // la SPI ajouta elle meme le checsum, on enleve donc ces 2 derniers octets
        public List<byte> toByte()
        {
            List<byte> pointeur = new List<byte>();

            // Only the low 24 bits of _numeroId are sent, high byte first; larger ids lose their
            // top byte.
            pointeur.Add((byte)(_numeroId >> 16));
            pointeur.Add((byte)(_numeroId >> 8));
            pointeur.Add((byte)(_numeroId));
            // _codeCopie and _recyclant each keep only their 2 low bits, stored in bits 7..6;
            // values above 3 are cut.
            pointeur.Add((byte)((_codeCopie << 6) & 0xC0));
            pointeur.Add((byte)((_recyclant << 6) & 0xC0));
            pointeur.Add((byte)0); // 6 bits de bilan
            pointeur.Add((byte)0); // 6 bits de bilan
            pointeur.Add((byte)0); // 6 bits de bilan
            pointeur.Add((byte)(_rollingCode >> 8));
            pointeur.Add((byte)(_rollingCode));
            // FF FF marks a permanent user, and FromBytes turns it back into _isPermanent.
            if (_isPermanent)
            {
                pointeur.Add((byte)0xff);
                pointeur.Add((byte)0xff);
            }
            else
            {
                // Day goes in bits 15..11, month in bits 10..7, and year minus 2000 in bits 6..0.
                // Example: day 15, month 3, year offset 25 gives 0x7999, sent as 0x79 then 0x99.
                UInt16 finvalidite = (UInt16)((_finValidite.Day & 0x1F) << 11 | (_finValidite.Month & 0x0F) << 7 | (_finValidite.Year - 2000) & 0x7F);
                pointeur.Add((byte)(finvalidite >> 8));
                pointeur.Add((byte)(finvalidite));
            }

            // The group is sent as 2 bytes, but FromBytes reads back only the low byte.
            pointeur.Add((byte)(_numGroup >> 8));
            pointeur.Add((byte)(_numGroup));

            // One length byte comes first, then one byte per char, keeping only the char's low 8
            // bits. Names from FicLangue.formatM2000nom are ASCII, so nothing is cut.
            pointeur.Add((byte)(_nom.Length));
            for (byte i = 0; i < _nom.Length; i++)
            {
                pointeur.Add((byte)(_nom.ToCharArray().ElementAt(i)));
            }
            pointeur.Add((byte)(_prenom.Length));
            for (byte i = 0; i < _prenom.Length; i++)
            {
                pointeur.Add((byte)(_prenom.ToCharArray().ElementAt(i)));
            }
            return pointeur;
        }

        // ICI les parties couleur doivent deja etre enlevées
        public void FromBytes(List<byte> trame)
        {
            // The frame is a 2-byte memory index followed by the toByte layout. The catch keeps
            // any fields already set, so a failed read can leave the user half updated.
            ushort count = 0;
            try
            {
                /*********** Index memoire 2 octets *****************************/
                uint tmp = trame.ElementAt(count++);
                uint tmp2 = trame.ElementAt(count++);
                this._IndexMemoire = (tmp << 8) + tmp2;
                /*********** Numero Id 3 octets *********************************/
                tmp = (uint)trame.ElementAt(count++);
                tmp2 = (uint)trame.ElementAt(count++);
                uint tmp3 = (uint)trame.ElementAt(count++);
                this._numeroId = (tmp << 16) + (tmp2 << 8) + (tmp3);
                // In toByte this slot holds _codeCopie; it is not read back here.
                count++; // SAUTER LE CODE IKG
                /*********** Recyclant 1 octets *********************************/
                byte tmp4 = trame.ElementAt(count++);
                // The top 2 bits give the anti-passback state 0..3, matching toByte.
                this._recyclant = (byte)(tmp4 >> 6);
                // Skips the three bytes that toByte always writes as 0.
                count++;
                count++;
                count++;
                /*********** Rolling code 2 octets ******************************/
                this._rollingCode = (UInt16)((trame.ElementAt(count++) << 8) + trame.ElementAt(count++));
                /*********** Date de validité 2 octets **************************/

                UInt32 a;
                a = (UInt32)((trame.ElementAt(count)) >> 3) & 0x1F; // 5 bits jour
                // A day of 0 is read as 1 so the DateTime can still be built.
                if (a == 0)
                    a = 1;
                UInt32 b = (((UInt32)(trame.ElementAt(count++))) << 1) & 0xe; // 3 bits de mois du premier octet
                b |= ((UInt32)(trame.ElementAt(count))) >> 7;             // 1 bit de mois du bit de poids fort du second octet
                UInt32 c = ((UInt32)trame.ElementAt(count++)) & 0x7F;    // 7 bits d'année
                // 31/15/127 is what the all-ones FF FF written for permanent users decodes to.
                if ((a == 31) && (b == 15) && (c == 127))
                {
                    _isPermanent = true;
                    _finValidite = System.DateTime.Now.ToLocalTime();
                }
                else
                {
                    _isPermanent = false;
                    // A month of 0 or above 12, or a day past the end of the month, makes this
                    // throw, and the catch ends the read.
                    _finValidite = new DateTime((int)(c + 2000), (int)b, (int)a);
                }
                // Skips the high byte of the 2-byte group, so groups above 255 come back as their
                // low byte only.
                count++; // SAUTER 1 octet
                /*********** Numero groupe 2 octets ****************************/
                this._numGroup = trame.ElementAt(count++);
                /*********** Nom 1 a 162 octets LISTE ************/
                byte StringLength = (trame.ElementAt(count++));
                // A length of 0 gives an empty string.
                char[] locTabNom = new char[StringLength];
                for (byte i = 0; i < StringLength; i++)
                {
                    locTabNom[i] = (char)(trame.ElementAt(count++));
                }
                this._nom = new string(locTabNom);
                /*********** Prenom 1 a 31 octets LISTE **********************/
                StringLength = (trame.ElementAt(count++));
                char[] locTabPrenom = new char[StringLength];
                for (byte i = 0; i < StringLength; i++)
                {
                    locTabPrenom[i] = (char)(trame.ElementAt(count++));
                }
                this._prenom = new string(locTabPrenom);
            }
            catch // exception levee erreur de checksum ou erreur d'initialisation de la qte d'octets recues
            {
                count = 0;
            }
        }

        // ICI les parties couleur doivent deja etre enlevées
        public void OLDFromBytes(List<byte> trame)
        {
            // Same as FromBytes, except that all five bytes after the id are skipped, so
            // _recyclant is not read.
            ushort count = 0;
            try
            {
                /*********** Index memoire 2 octets *****************************/
                this._IndexMemoire = (uint)(((uint)trame.ElementAt(count++) << 8) + ((uint)trame.ElementAt(count++)));
                /*********** Numero Id 3 octets *********************************/
                this._numeroId = (uint)(((uint)trame.ElementAt(count++) << 16) + ((uint)trame.ElementAt(count++) << 8) + (uint)trame.ElementAt(count++));
                count++; // SAUTER LE CODE IKG
                count++;
                count++;
                count++;
                count++;
                /*********** Rolling code 2 octets ******************************/
                this._rollingCode = (UInt16)((trame.ElementAt(count++) << 8) + trame.ElementAt(count++));
                /*********** Date de validité 2 octets **************************/

                UInt32 a;
                a = (UInt32)((trame.ElementAt(count)) >> 3) & 0x1F; // 5 bits jour
                if (a == 0)
                    a = 1;
                UInt32 b = (((UInt32)(trame.ElementAt(count++))) << 1) & 0xe; // 3 bits de mois du premier octet
                b |= ((UInt32)(trame.ElementAt(count))) >> 7;             // 1 bit de mois du bit de poids fort du second octet
                UInt32 c = ((UInt32)trame.ElementAt(count++)) & 0x7F;    // 7 bits d'année
                if ((a == 31) && (b == 15) && (c == 127))
                {
                    _isPermanent = true;
                    _finValidite = System.DateTime.Now.ToLocalTime();
                }
                else
                {
                    _isPermanent = false;
                    _finValidite = new DateTime((int)(c + 2000), (int)b, (int)a);
                }
                count++; // SAUTER 1 octet
                /*********** Numero groupe 2 octets ****************************/
                this._numGroup = trame.ElementAt(count++);
                /*********** Nom 1 a 162 octets LISTE ************/
                byte StringLength = (trame.ElementAt(count++));
                char[] locTabNom = new char[StringLength];
                for (byte i = 0; i < StringLength; i++)
                {
                    locTabNom[i] = (char)(trame.ElementAt(count++));
                }
                this._nom = new string(locTabNom);
                /*********** Prenom 1 a 31 octets LISTE **********************/
                StringLength = (trame.ElementAt(count++));
                char[] locTabPrenom = new char[StringLength];
                for (byte i = 0; i < StringLength; i++)
                {
                    locTabPrenom[i] = (char)(trame.ElementAt(count++));
                }
                this._prenom = new string(locTabPrenom);
            }
            catch // exception levee erreur de checksum ou erreur d'initialisation de la qte d'octets recues
            {
                count = 0;
            }
        }
    }
}
