/*
 * Stores one session's name, password, number and two 32-bit configuration words, and converts
 * them to and from bytes. ToByte writes the session number, then the name and the password, each
 * as a length byte plus one byte per character, then both words with the most significant byte
 * first. FromByte starts directly with the name length byte and replaces any character outside
 * 32–127 with '-'.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace m2000bt.Model.Data.ConfigurationCentrale
{
    public class ConfSession
    {
        public string _nom { get; set; }
        public string _motdepasse { get; set; }
        public byte _numSession { get; set; }
        public uint _conf1 { get; set; }
        public uint _conf2 { get; set; }

        /// <summary>
        /// With these defaults ToByte gives 21 bytes: 1 for the number, 1 + 5 for the name, 1 + 5
        /// for the password, and 8 for the two words.
        /// </summary>
        public ConfSession()
        {
         
            _nom = "NOINI";
            _motdepasse = "NOINI";
            _numSession = 0;
            _conf1 = 0;
            _conf2 = 0;

        }

        public void setNumSessionMemoire(byte value)
        {
            _numSession = value;
        }

        /// <summary>
        /// Each Insert at the running posptr lands at the end of the list, so it works like Add.
        /// Convert.ToByte throws OverflowException on a length above 255 or a character above 0xFF,
        /// where a plain cast would truncate.
        /// </summary>
        public List<byte> ToByte()
        {
            List<byte> temp = new List<byte>();
            ushort posptr = 0;
            byte tmp = 0;
            //on met le numero session
            temp.Insert(posptr++, _numSession);
            //on met le nom
            temp.Insert(posptr++, Convert.ToByte(_nom.Length));
            foreach (char c in _nom)
            {
                temp.Insert(posptr++, Convert.ToByte(c));
            }

            //mot de passe
            temp.Insert(posptr++, Convert.ToByte(_motdepasse.Length));
            foreach (char c in _motdepasse)
            {
                temp.Insert(posptr++, Convert.ToByte(c));
            }

            // For _conf1 = 0x12345678 this writes 0x12, 0x34, 0x56, 0x78; each byte cast keeps
            // only the low eight bits of the shifted value.
            tmp = (byte)(_conf1 >> 24);
            temp.Insert(posptr++, tmp);
            tmp = (byte)(_conf1 >> 16);
            temp.Insert(posptr++, tmp);
            tmp = (byte)(_conf1 >> 8);
            temp.Insert(posptr++, tmp);
            tmp = (byte)(_conf1 >> 0);
            temp.Insert(posptr++, tmp);

            tmp = (byte)(_conf2 >> 24);
            temp.Insert(posptr++, tmp);
            tmp = (byte)(_conf2 >> 16);
            temp.Insert(posptr++, tmp);
            tmp = (byte)(_conf2 >> 8);
            temp.Insert(posptr++, tmp);
            tmp = (byte)(_conf2 >> 0);
            temp.Insert(posptr++, tmp);

            return temp;
        }

        public string ToSaveFile()
        {
            string tmp = "";
            return tmp;
        }

        /// <summary>
        /// ptr is a byte, so the record must fit in 256 bytes. A missing byte makes ElementAt
        /// throw, and nothing here catches it.
        /// </summary>
        public void FromByte(List<byte> data)
        {
            byte[] dataarr = data.ToArray();


            byte ptr = 0;
            byte strLength = data.ElementAt(ptr++);

            char[] nom = new char[strLength];
            char character = ' ';
            for (byte i = 0; i < strLength; i++)
            {
                character = (char)data.ElementAt(ptr++);
                // Characters with codes below 32 or above 127 are replaced; code 127 itself is
                // kept.
                if ((character < 32) || (character > 127))
                {
                    character = '-';
                }
                nom[i] = character;
            }

            this._nom = new string(nom);
            strLength = data.ElementAt(ptr++);
            char[] mdp = new char[strLength];
            for (byte i = 0; i < strLength; i++)
            {
                character = (char)data.ElementAt(ptr++);
                if ((character < 32) || (character > 127))
                {
                    character = '-';
                }
                mdp[i] = character;
            }

            this._motdepasse = new string(mdp);

            byte tmp1 = data.ElementAt(ptr++);
            byte tmp2 = data.ElementAt(ptr++);
            byte tmp3 = data.ElementAt(ptr++);
            byte tmp4 = data.ElementAt(ptr++);


            // Rebuilds the word with the most significant byte first, the reverse of ToByte's
            // split: 0x12, 0x34, 0x56, 0x78 give 0x12345678.
            this._conf1 = (uint)((tmp1 << 24) | (tmp2 << 16) | (tmp3 << 8) | (tmp4 << 0));
            tmp1 = data.ElementAt(ptr++);
            tmp2 = data.ElementAt(ptr++);
            tmp3 = data.ElementAt(ptr++);
            tmp4 = data.ElementAt(ptr++);
            this._conf2 = (uint)((tmp1 << 24) | (tmp2 << 16) | (tmp3 << 8) | (tmp4 << 0));





        }

    }
}
