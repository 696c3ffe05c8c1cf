/*
 * Holds the central unit's general settings and converts them to and from bytes. ToByte builds the
 * outgoing frame: first-initialisation flag, mode, name, anti-passback, timeshift with a
 * summer-time bit, and crypto mode. FromByte parses a longer incoming frame that also carries a
 * version, a 12-character MAC string and a user count before the name. Multi-byte fields are
 * big-endian on both sides, and a single running index walks each frame, so field order must match
 * the other end exactly. VersionFromByte decodes only the two version bytes.
 */
using System.Collections.Generic;
using System.Linq;
using m2000bt.Helpers;
using m2000bt.Model.Constantes;
using m2000bt.Model.ObjetModifie;
using System;

namespace m2000bt.Model.Data.ConfigurationCentrale
{
    public class ConfGenerale
    {
        public string _nom;
        public string _addrMacStr;
        public ConfModeCentrale _modeCentrale;

        public bool _isFirstInitialisation;
        public int _version;
        public int _numUsers;

        //Données identifiant associées Admin.
        public string _login_nom;
        /// <summary>
        /// The constructor defaults both to "ADMIN"; neither ToByte nor FromByte reads or writes
        /// them.
        /// </summary>
        public string _login_motdepasse;

        public bool _uniquementcrypto;

        //Anti_passback
        public bool _antipassback;
        /// <summary>
        /// Carried as a 16-bit value, high byte first, in both directions.
        /// </summary>
        public int _antipassbacktime;
        public bool _heureete;
        /// <summary>
        /// Only bits 1 to 31 travel, because bit 0 of the fourth byte is shared with the _heureete
        /// flag.
        /// </summary>
        public int _heureete_timeshift;


        public ConfGenerale()
        {
            _modeCentrale = new ConfModeCentrale();
            _login_nom = "ADMIN";
            _login_motdepasse = "ADMIN";
        }
        public string ToSaveFile()
        {
            return "string";
        }
        /// <summary>
        /// Needs _nom to be non-null, at most 255 characters long, and made only of characters
        /// below 256.
        /// </summary>
        public List<byte> ToByte()
        {
            List<byte> data = new List<byte>();
            ushort index = 0;
            data.Insert(index++, Convert.ToByte(_isFirstInitialisation));
            data.Insert(index++, (byte)_modeCentrale.ModeEnum);
            data.Insert(index++, Convert.ToByte(_nom.Length));
            for (byte i = 0; i < _nom.Length; i++)
                data.Insert(index++, Convert.ToByte(_nom.ToCharArray()[i]));

            if (_antipassback)
                data.Insert(index++, 1);
            else
                data.Insert(index++, 0);

            // Big-endian; for example 542 is written as 2, 30.
            data.Insert(index++, (byte)(_antipassbacktime >> 8));
            data.Insert(index++, (byte)(_antipassbacktime));

            data.Insert(index++, (byte)(_heureete_timeshift >> 24));
            data.Insert(index++, (byte)(_heureete_timeshift >> 16));
            data.Insert(index++, (byte)(_heureete_timeshift >> 8));

            // The low timeshift byte carries _heureete in bit 0: with a low byte of 0x0A, summer
            // time writes 0x0B and otherwise 0x0A.
            if (_heureete)
                data.Insert(index++, (byte)((_heureete_timeshift) | 0x0001));
            else
                data.Insert(index++, (byte)((_heureete_timeshift) & 0xFFFE));

            // Crypto-only is sent as 2, otherwise 1.
            if (_uniquementcrypto)
                data.Insert(index++, 2);
            else
                data.Insert(index++, 1);

            return data;
        }
        /// <summary>
        /// Reads two big-endian bytes from index 0, so 0x01, 0x0A gives 266.
        /// </summary>
        public void VersionFromByte(List<byte> data)
        {
            ushort i = 0;
            byte[] version = new byte[2];
            version[0] = data.ElementAt(i++);
            version[1] = data.ElementAt(i++);
            _version = (version[0] << 8) + version[1];
        }
        /// <summary>
        /// Reads fields in fixed order: flag, mode, version (2 bytes), MAC (12 chars), user count
        /// (2), name length and chars, anti-passback flag, time (2), timeshift (4), crypto byte. A
        /// list that is too short makes ElementAt throw ArgumentOutOfRangeException.
        /// </summary>
        public void FromByte(List<byte> data)
        {
            ushort i = 0;
            ushort v = 0;

            string nom = "";
            byte[] version = new byte[2];
            byte[] addrMac = new byte[12];
            byte[] lenUsers = new byte[2];

            _isFirstInitialisation = Convert.ToBoolean(data.ElementAt(i++));

            // Casts the byte straight to the enum with no range check, so an undefined value is
            // kept as it is.
            _modeCentrale.ModeEnum = (ConfCentrale_Cst.E_ModeM2000)data.ElementAt(i++);

            version[0] = data.ElementAt(i++);
            version[1] = data.ElementAt(i++);
            _version = (version[0] << 8) + version[1];

            addrMac[0] = data.ElementAt(i++);
            addrMac[1] = data.ElementAt(i++);
            addrMac[2] = data.ElementAt(i++);
            addrMac[3] = data.ElementAt(i++);
            addrMac[4] = data.ElementAt(i++);
            addrMac[5] = data.ElementAt(i++);
            addrMac[6] = data.ElementAt(i++);
            addrMac[7] = data.ElementAt(i++);
            addrMac[8] = data.ElementAt(i++);
            addrMac[9] = data.ElementAt(i++);
            addrMac[10] = data.ElementAt(i++);
            addrMac[11] = data.ElementAt(i++);

            char[] a = new char[12];
            for (v = 0; v < 12; v++)
                a[v] = (char)addrMac[v];

            _addrMacStr = new string(a);

            lenUsers[0] = data.ElementAt(i++);
            lenUsers[1] = data.ElementAt(i++);
            // Big-endian user count; bytes 0, 5 give 5.
            _numUsers = (lenUsers[0] << 8) + lenUsers[1];


            ushort nomLen = data.ElementAt(i++);

            char[] NomTab = new char[nomLen];
            for (byte n = 0; n < nomLen; n++)
            {
                NomTab[n] = (char)data.ElementAt(i++);
            }
            nom = new string(NomTab);

            // Cuts names longer than MAX_LEN_NOM to that length before formatting them.
            if (nom.Length > ConfCentrale_Cst.MAX_LEN_NOM)
                _nom = FicLangue.formatM2000nom(nom.Substring(0, ConfCentrale_Cst.MAX_LEN_NOM));
            else
                _nom = FicLangue.formatM2000nom(nom);


            //Antipassback - heure été
            if (data.ElementAt(i++) == 0)
                _antipassback = false;
            else
                _antipassback = true;

            byte antipassback_min = data.ElementAt(i++);
            byte antipassback_sec = data.ElementAt(i++);
            _antipassbacktime = (antipassback_min << 8) | antipassback_sec;

            byte timeshift1 = data.ElementAt(i++);
            byte timeshift2 = data.ElementAt(i++);
            byte timeshift3 = data.ElementAt(i++);
            byte finHeureet = data.ElementAt(i++);

            // Clears bit 0 of the last byte from the timeshift and reads it as the summer flag:
            // bytes 0, 0, 0x0E, 0x0B give a timeshift of 0x0E0A with _heureete true.
            _heureete_timeshift = ((timeshift1 << 24) | (timeshift2 << 16) | (timeshift3 << 8) | (finHeureet & 0xFE));
            _heureete = (finHeureet & 0x01) != 0;


            // A byte of 0 or 2 means crypto-only; ToByte writes 2 for true and 1 for false.
            if (data.ElementAt(i) == 0 || data.ElementAt(i++) == 2)
                _uniquementcrypto = true;
            else
                _uniquementcrypto = false;

        }
    }
}
