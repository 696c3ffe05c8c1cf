/*
 * Converts administrator and application-user credentials and access-rights bytes to and from
 * length-prefixed byte lists. Each string goes out as one length byte followed by one byte per
 * character. Each decoder reads the fields back in the same order with a running index.
 * AdminToByte pairs with AdminFromByte and ToByte pairs with FromByte. UtilisateurFromByte reads
 * only a profile number and rights, and ToByteConnexion builds a standalone login/password frame.
 */
using m2000bt.Model.Constantes;
using m2000bt.Model.ObjetModifie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace m2000bt.Model.Data.ConfigurationCentrale
{
    public class ConfAppUsers
    {
        /// <summary>
        /// Both admin strings start null, so AdminToByte and ToByte need them set first; each must
        /// be at most 255 characters with every character below 256, or Convert.ToByte throws
        /// OverflowException.
        /// </summary>
        public string _loginAdmin = null;
        public string _passAdmin = null;

        /// <summary>
        /// Slot i of _loginUsers matches slot i of _passUsers; ToByte indexes slots 0 to
        /// MAX_USERS_APP - 1 in both, so each list must hold that many entries before encoding.
        /// </summary>
        public MList<string> _loginUsers = null;
        public MList<string> _passUsers = null;


        public byte _numProfil;
        public byte _numProfilUtilisateur;

        //liste des profils des mode de cde, MES, supervisions.
        //Gestion des droits d'accès.
        public byte[] _droitProfil = new byte[8];
        /// <summary>
        /// Mirror of _droitProfil that only UtilisateurFromByte fills, together with
        /// _numProfilUtilisateur.
        /// </summary>
        public byte[] _droitProfilUtilisateur = new byte[8];

        public ConfAppUsers()
        {
            _loginUsers = new MList<string>();
            _passUsers = new MList<string>();
        }

        /// <summary>
        /// Builds the admin frame with the profile number forced to 0 and all eight rights forced
        /// to 255, overwriting both fields as a side effect. Example: login "AB" and password "C"
        /// give [0, 2, 'A', 'B', 1, 'C', then 255 eight times], 14 bytes.
        /// </summary>
        public List<byte> AdminToByte()
        {
            List<byte> data = new List<byte>();
            // Every Insert at the running index lands at the end of the list, so each one behaves
            // like Add.
            ushort index = 0;

            _numProfil = 0;

            data.Insert(index++, _numProfil);

            data.Insert(index++, Convert.ToByte(_loginAdmin.Length));
            foreach (char c in _loginAdmin)
                data.Insert(index++, Convert.ToByte(c));

            data.Insert(index++, Convert.ToByte(_passAdmin.Length));
            foreach (char c in _passAdmin)
                data.Insert(index++, Convert.ToByte(c));

            for (int i = 0; i < 8; i++)
                _droitProfil[i] = 255;

            foreach (byte d in _droitProfil)
                data.Insert(index++, d);

            return data;
        }

        /// <summary>
        /// Skips byte 0, takes the profile number from byte 1 and the eight rights from bytes 2 to
        /// 9, and copies each into both the current and the Utilisateur fields; a list shorter than
        /// 10 bytes makes ElementAt throw.
        /// </summary>
        public void UtilisateurFromByte(List<byte> data)
        {
            ushort index = 1;
            _numProfil = data.ElementAt(index++);
            _numProfilUtilisateur = _numProfil;
            for (int i = 0; i < 8; i++)
            { 
                _droitProfil[i] = data.ElementAt(index++);
                _droitProfilUtilisateur[i] = _droitProfil[i];
            }
        }

        public string ToSaveFile()
        {
            return "string";

        }

        /// <summary>
        /// Reverses AdminToByte: it skips byte 0 (the profile number), rebuilds the login and
        /// password from their length prefixes by widening each byte to a char, then reads the next
        /// eight bytes into _droitProfil.
        /// </summary>
        public void AdminFromByte(List<byte> data)
        {
            ushort index = 1;
            ushort count = 0;
            ushort j = 0;

            count = data.ElementAt(index++);
            char[] cTab = new char[count];

            for (j = 0; j < count; j++)
                cTab[j] = (char)data.ElementAt(index++);

            _loginAdmin = new string(cTab);

            count = data.ElementAt(index++);
            cTab = new char[count];

            for (j = 0; j < count; j++)
                cTab[j] = (char)data.ElementAt(index++);

            _passAdmin = new string(cTab);

            for (int i = 0; i < 8; i++)
                _droitProfil[i] = data.ElementAt(index++);
        }

        /// <summary>
        /// Writes the same admin login/password prefix as AdminToByte, without the profile byte or
        /// rights, then MAX_USERS_APP login/password pairs in slot order, each length-prefixed.
        /// </summary>
        public List<byte> ToByte()
        {
            List<byte> data = new List<byte>();
            ushort index = 0;

            data.Insert(index++, Convert.ToByte(_loginAdmin.Length));
            foreach (char c in _loginAdmin)
                data.Insert(index++, Convert.ToByte(c));

            data.Insert(index++, Convert.ToByte(_passAdmin.Length));
            foreach (char c in _passAdmin)
                data.Insert(index++, Convert.ToByte(c));

            for (byte i = 0; i < AppUsers_Cst.MAX_USERS_APP; i++)
            {
                data.Insert(index++, Convert.ToByte(_loginUsers[i].Length));
                foreach (char c in _loginUsers[i])
                    data.Insert(index++, Convert.ToByte(c));

                data.Insert(index++, Convert.ToByte(_passUsers[i].Length));
                foreach (char c in _passUsers[i])
                    data.Insert(index++, Convert.ToByte(c));
            }
            return data;
        }

        /// <summary>
        /// Reads the layout written by ToByte starting at index 0; each decoded user login and
        /// password goes into slot i of its list through ReplaceAt.
        /// </summary>
        public void FromByte(List<byte> data)
        {
            ushort index = 0;
            ushort count = 0;
            ushort j = 0;

            count = data.ElementAt(index++);
            char[] cTab = new char[count];

            for (j = 0; j < count; j++)
                cTab[j] = (char)data.ElementAt(index++);

            _loginAdmin = new string(cTab);

            count = data.ElementAt(index++);
            cTab = new char[count];

            for (j = 0; j < count; j++)
                cTab[j] = (char)data.ElementAt(index++);

            _passAdmin = new string(cTab);

            for (byte i = 0; i < AppUsers_Cst.MAX_USERS_APP; i++)
            {
                count = data.ElementAt(index++);
                cTab = new char[count];
                for (j = 0; j < count; j++)
                    cTab[j] = (char)data.ElementAt(index++);
                _loginUsers.ReplaceAt(i, new string(cTab));

                count = data.ElementAt(index++);
                cTab = new char[count];
                for (j = 0; j < count; j++)
                    cTab[j] = (char)data.ElementAt(index++);
                _passUsers.ReplaceAt(i, new string(cTab));
            }

        }

        /// <summary>
        /// Uses no instance state. Unlike the other encoders it casts with (byte), which in an
        /// unchecked context keeps only the low 8 bits of a length or character instead of
        /// throwing.
        /// </summary>
        public static List<byte> ToByteConnexion(string login, string motDePass)
        {

            List<byte> data = new List<byte>();

            data.Add((byte)login.Length);
            foreach (char c in login)
                data.Add((byte)c);

            data.Add((byte)motDePass.Length);
            foreach (char c in motDePass)
                data.Add((byte)c);

            return data;
        }
    }
}
