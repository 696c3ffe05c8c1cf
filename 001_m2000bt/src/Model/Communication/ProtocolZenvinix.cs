/*
 * Builds and parses the framed byte messages exchanged with the central unit. Each builder packs
 * its arguments into a payload, with most multi-byte numbers sent high byte first, and hands it
 * with a command code to EncapsulationZenvinix. That method wraps it as STX, a 16-bit length, the
 * command, the payload, ETX and a 16-bit CRC. DecapsulationZenvinix checks a received frame and,
 * on success, leaves the command and payload in the static fields, which reset clears. Callers
 * read those fields after a true result, and each parse overwrites the previous one.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using m2000bt.Model.Constantes;
using m2000bt.Model.ObjetModifie;
using m2000bt.Model.Base;
using m2000bt.Model.Data;

namespace m2000bt.Model.Communication
{
    static public class ProtocolZenvinix
    {
        /// <summary>
        /// When false, EncapsulationZenvinix sends 0xFFFF in the CRC position, and
        /// DecapsulationZenvinix neither expects nor reads CRC bytes.
        /// </summary>
        static public bool _crcEnb = true;                                      // Activation de la vérification du CRC
        static public bool _crcOK = false;                                      // Le CRC de la trame est OK
        static public bool _trameOK = false;                                    // La trame entière est OK
        static public UInt16 _len = 0;                                          // Longueur de la trame (hors CRC)
        static public UInt16 _lenTotale = 0;                                    // Longueur totale de la trame
        static public UInt16 _lenData = 0;                                      // Longueur de la chaine data 
        /// <summary>
        /// Capacity is preset to the protocol maximum; DecapsulationZenvinix clears and refills it
        /// for every frame that gets past the STX and size checks.
        /// </summary>
        static public List<byte> _data = new List<byte>(ProtocolZenvinix_Cst.PROTOCOLE_ZENVINIX_DATA_MAX);                   // Données de la trame
        static public byte _cmd = 0;                                            // Commande de la trame

        /// <summary>
        /// Requests with nothing to send still carry one 0x00 byte, so the length field is 2, the
        /// minimum DecapsulationZenvinix accepts.
        /// </summary>
        static public List<byte> getJoursPeriodesFerier()
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>();
            data.Add(0x00);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_PERIODE_JOUR_FERIER, data, trame);
            return trame;
        }

        static public List<byte> getJoursPeriodesSpeciaux()
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>();
            data.Add(0x00);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_PERIODE_JOUR_SPECIAUX, data, trame);
            return trame;
        }


        /// <summary>
        /// The seven-byte payload is the year as an offset from 2000, then month and day, then day
        /// count and start index as two bytes each, high first; nbjour 300 is sent as 0x01, 0x2C.
        /// </summary>
        static public List<byte> getEvenements(DateTime dateDebut, UInt16 nbjour, UInt16 nbIndex)
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>();
            data.Add((byte)(dateDebut.Year - 2000));
            data.Add((byte)(dateDebut.Month));
            data.Add((byte)(dateDebut.Day));
            data.Add((byte)(nbjour >> 8));
            data.Add((byte)(nbjour));
            data.Add((byte)(nbIndex >> 8));
            data.Add((byte)(nbIndex));
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_EVENEMENT_RADIO, data, trame);
            return trame;
        }

        static public List<byte> ClearLOG_CMD_M2000()
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>();
            data.Add(0x00);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.RAZ_ARCHIVE_EVENEMENT, data, trame);
            return trame;
        }

        static public List<byte> resetM2000()
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>();
            data.Add(0x00);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.RESET_V3, data, trame);
            return trame;
        }

        /// <summary>
        /// Returns a bare payload, not a frame: a one-byte length and each character's low 8 bits,
        /// first for the login and then for the password. Login "ab" with password "1" gives 02 61
        /// 62 01 31. A length above 255 keeps only its low byte.
        /// </summary>
        static public List<byte> addCMD_LoginPassToBytes(String login, String motDePass)
        {
            var data = new List<byte>();
            data.Add((byte)(login.Length));
            foreach (char c in login)
            {
                data.Add((byte)c);
            }
            data.Add((byte)(motDePass.Length));
            foreach (char cr in motDePass)
            {
                data.Add((byte)cr);
            }
            return data;
        }

        /// <summary>
        /// Returns a bare seven-byte payload from the local clock: the year as two bytes high
        /// first, then month, day, hour in 24-hour form, minute and second, each parsed back from a
        /// formatted string.
        /// </summary>
        static public List<byte> addCMD_DateToBytes()
        {
            var data = new List<byte>();
            data.Add((byte)(Convert.ToUInt16(DateTime.Now.ToString("yyyy")) >> 8));
            data.Add((byte)(Convert.ToUInt16(DateTime.Now.ToString("yyyy"))));
            data.Add(Convert.ToByte(DateTime.Now.ToString("MM")));
            data.Add(Convert.ToByte(DateTime.Now.ToString("dd")));
            data.Add(Convert.ToByte(DateTime.Now.ToString("HH")));
            data.Add(Convert.ToByte(DateTime.Now.ToString("mm")));
            data.Add(Convert.ToByte(DateTime.Now.ToString("ss")));
            return data;
        }


        /// <summary>
        /// The single payload byte selects which time range the unit reports.
        /// </summary>
        static public List<byte> getConfigPlageHoraire(byte numPlageHoraire)
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>();
            data.Add(numPlageHoraire);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_CONFIG_PLAGE_H_V3, data, trame);
            return trame;
        }


        static public List<byte> getConfigGroupe(byte numeroGroup)
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>(); ;
            data.Add(numeroGroup);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_CONFIG_GROUP_V3, data, trame);
            return trame;
        }

        static public List<byte> getConfigSession(byte numeroSession)
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>(); ;
            data.Add(numeroSession);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_CONFIG_SESS_V3, data, trame);
            return trame;
        }

        static public List<byte> getConfigUsers()
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>(); ;
            data.Add((byte)0x00);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_CONFIG_SESS_V3, data, trame);
            return trame;
        }

        static public List<byte> ActiveRelai(byte numRelai)
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>(); ;
            data.Add(numRelai);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_RELAI, data, trame);
            return trame;
        }

        static public List<byte> getConfigRelais()
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>(); ;
            data.Add((byte)0x00);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_CONF_RELAI_V3, data, trame);
            return trame;
        }


        static public List<byte> getIOstatus()
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>(); ;
            data.Add(0x00);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.E_S_STATUS, data, trame);
            return trame;
        }

        static public List<byte> setKeepALive()
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>(); ;
            data.Add(0x00);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.KEEP_ALIVE, data, trame);
            return trame;
        }

        static public List<byte> getConfigGenerale()
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>(); ;
            data.Add(0x00);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_CONF_GEN_V3, data, trame);
            return trame;
        }

        static public List<byte> getVersion()
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>(); ;
            data.Add(0x0);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_VERSION, data, trame);
            return trame;
        }

        static public List<byte> getUserId()
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>(); ;
            data.Add(0x0);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_CONF_USER_V3, data, trame);
            return trame;
        }

        /// <summary>
        /// Rebuilds a 24-bit identifier from the first three bytes, high first, which reverses the
        /// id packing in EmeteurBT and SearchUsersByNum: {0x12, 0x34, 0x56} gives 0x123456. An
        /// empty list gives 0.
        /// </summary>
        static public UInt32 addCMD_BytesToUint32ID(List<byte> data)
        {
            if (data.Count == 0) return (UInt32)0;
            UInt32 dataout = (((UInt32)data.ElementAt(0) << 16) & 0x00FF0000) | (((UInt32)data.ElementAt(1) << 8) & 0x0000FF00) | ((UInt32)data.ElementAt(2) & 0x000000FF);
            return dataout;
        }

        // GESTION DES USERS MODIFIEE V3_0
        static public List<byte> AddNewsUsers(List<byte> users, UInt16 nbusers)
        {
            // Puts the user count in front of the records as two bytes, high first, so 300 users
            // are preceded by 0x01, 0x2C.
            List<byte> trame = new List<byte>();
            MList<byte> data = new MList<byte>();
            data.Add((byte)(nbusers >> 8));
            data.Add((byte)(nbusers >> 0));
            data.AddRange(users);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.TRANSFERT_BLOC_INSERT_V3, data, trame);
            return trame;
        }

        /// <summary>
        /// Same layout as AddNewsUsers, except the two leading bytes are the index where this block
        /// starts, and it uses the block-transfer command.
        /// </summary>
        static public List<byte> AddNewsBlocUsers(List<byte> users, UInt16 nIndex)
        {
            List<byte> trame = new List<byte>();
            MList<byte> data = new MList<byte>();
            data.Add((byte)(nIndex >> 8));
            data.Add((byte)(nIndex >> 0));
            data.AddRange(users);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.TRANSFERT_BLOC_BASE_V3, data, trame);
            return trame;
        }
        
        /// <summary>
        /// The caller's record bytes become the payload unchanged.
        /// </summary>
        static public List<byte> EditUser(List<byte> user)
        {
            List<byte> trame = new List<byte>();
            MList<byte> data = new MList<byte>();
            data.AddRange(user);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.EDIT_USER_BY_ID, data, trame);
            return trame;
        }

        /// <summary>
        /// Packs the identifier as three bytes, high first, dropping anything above bit 23, then
        /// adds the channel byte: id 0x012345 with channel 3 gives 01 23 45 03.
        /// </summary>
        static public List<byte> EmeteurBT(UInt32 numeroId, byte canauxTemp)
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>();
            data.Add((byte)(numeroId >> 16));
            data.Add((byte)(numeroId >> 8));
            data.Add((byte)(numeroId >> 0));
            data.Add(canauxTemp);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.EMETEUR_BT, data, trame);
            return trame;
        }


        // ----------------------------------------------------------- //
        // -GESTION DES USERS V3_0------------------------------------ //
        static public List<byte> SearchUsersByNum(UInt32 numeroId)
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>();
            data.Add((byte)(numeroId >> 16));
            data.Add((byte)(numeroId >> 8));
            data.Add((byte)(numeroId >> 0));
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_USER_BY_NUM, data, trame);
            return trame;
        }

        /// <summary>
        /// Payload is the low 16 bits of indexstart, high first, then a one-byte name length, then
        /// each character's low byte.
        /// </summary>
        static public List<byte> SearchUsersByName(String name, UInt32 indexstart)
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>();
            data.Add((byte)(indexstart >> 8));
            data.Add((byte)(indexstart >> 0));
            data.Add((byte)(name.Length));
            foreach (char x in name)
            {
                data.Add((byte)x);
            }
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_USER_BY_NAME, data, trame);
            return trame;
        }

        static public List<byte> SetEtatMixte()
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>();
            data.Add(0x0);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_ANTIPASSBACK, data, trame);
            return trame;
        }

        /// <summary>
        /// Only the low 16 bits of numeroId are sent, as two bytes high first.
        /// </summary>
        static public List<byte> SearchUsersByIdx(UInt32 numeroId)
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>();
            data.Add((byte)(numeroId >> 8));
            data.Add((byte)(numeroId >> 0));
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_USER_BY_IDX, data, trame);
            return trame;
        }

        /// <summary>
        /// The identifier goes out as three bytes, high first, the same packing as
        /// SearchUsersByNum.
        /// </summary>
        static public List<byte> DeleteBlocUsers(UInt32 numeroId, byte nbToDelete)
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>();
            data.Add((byte)(numeroId >> 16));
            data.Add((byte)(numeroId >> 8));
            data.Add((byte)(numeroId >> 0));
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.DELETE_BLOC_USER, data, trame);
            return trame;
        }

        /// <summary>
        /// Uses the same command as getEvenements, with only a two-byte event number as payload.
        /// </summary>
        static public List<byte> getEvents(UInt16 numEvent)
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>();
            data.Add((byte)(numEvent >> 8));
            data.Add((byte)(numEvent));
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_EVENEMENT_RADIO, data, trame);
            return trame;
        }
        /// <summary>
        /// Produces the same frame as ClearLOG_CMD_M2000.
        /// </summary>
        static public List<byte> razEvents()
        {
            List<byte> trame = new List<byte>();
            List<byte> data = new List<byte>(); ;
            data.Add(0x00);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.RAZ_ARCHIVE_EVENEMENT, data, trame);
            return trame;
        }


        static public List<byte> getPlagesHoraires(byte numeroPlageHoraire)
        {
            List <byte> data = new List<byte >(); ;
            List<byte> trame = new List<byte>();
            data.Add(numeroPlageHoraire);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_PLAGE_HORAIRE, data, trame);
            return trame;
        }


        /// <summary>
        /// Works on a copy, so putting the range number in front leaves the caller's list as it
        /// was.
        /// </summary>
        static public List<byte> setPlagesHoraires(List<byte> data, byte numeroPlageHoraire)
        {
            List<byte> dataF = new List<byte>(data);
            List<byte> trame = new List<byte>();
            dataF.Insert(0, numeroPlageHoraire);
            EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.SET_PLAGE_HORAIRE, dataF, trame);
            return trame;
        }

        /* FONCTION INTERNES */
        static public void reset()
        {
            // Puts every parse result back to its starting state; _crcEnb is a setting rather than
            // a result and is kept.
            _crcOK = false;
            _trameOK = false;
            _len = 0;
            _lenTotale = 0;
            _lenData = 0;
            _data.Clear();
            _cmd = 0;
        }

        /// <summary>
        /// Runs a bitwise, right-shifting 16-bit CRC that starts at 0 over trame[2] through
        /// trame[longueur - 1], so the first two array bytes are not included. Both callers pass
        /// the command followed by the payload, so those two bytes are the command and the first
        /// payload byte. Sender and receiver agree because both build the array the same way.
        /// </summary>
        static public UInt16 CalculCRC16Trame(byte[] trame, UInt16 longueur)
        {
            int Data;
            int crc;
            int Flag;
            int i;

            crc = 0;
            for (int j = 2; j < longueur; j++)
            {
                Data = trame[j];
                for (i = 0; i < 8; i++)
                {
                    Flag = crc ^ Data;
                    crc >>= 1;
                    // After the shift bit 15 is clear, so OR 0x8000 then XOR 0x2001 equals XOR
                    // with 0xA001. This happens whenever bit 0 of crc and Data differed before the
                    // shift.
                    if ((Flag & 1) > 0)
                    {
                        crc |= 0x8000;
                        crc ^= 0x2001;
                    }
                    Data >>= 1;
                } // Next
            }// Next

            return (UInt16)(crc);
        }


        /// <summary>
        /// Inserts at a running index starting at 0, so it appends only when trame starts empty.
        /// Example: command C with payload {0x05} gives STX, 0x00, 0x02, C, 0x05, ETX, CRC low, CRC
        /// high, eight bytes in all. A payload longer than PROTOCOLE_ZENVINIX_DATA_MAX returns
        /// false and adds nothing; the builders ignore the result, so they return an empty list.
        /// </summary>
        static public bool EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX cmd, List<byte> data, List<byte> trame)
        {
            UInt16 crc = 0xFFFF;
            UInt16 index = 0;
            // The CRC input is the command followed by the payload, the same array
            // DecapsulationZenvinix rebuilds on receipt.
            List<byte> datatemp = new List<byte>(data.ToArray());

            datatemp.Insert(0, (byte)cmd);

            if (data.Count <= ProtocolZenvinix_Cst.PROTOCOLE_ZENVINIX_DATA_MAX)
            {
                trame.Insert(index++, ProtocolZenvinix_Cst.STX);
                // The length field counts the command byte plus the payload, high byte first.
                trame.Insert(index++, (byte)((1 + data.Count) >> 8));
                trame.Insert(index++, (byte)(1 + data.Count));
                trame.Insert(index++, (byte)cmd);

                for (UInt16 i = 0; i < data.Count; i++)
                {
                    trame.Insert(index++, data.ElementAt(i));
                }
                trame.Insert(index++, ProtocolZenvinix_Cst.ETX);

                if (_crcEnb == true) {
                    crc = CalculCRC16Trame(datatemp.ToArray(), (UInt16)(datatemp.Count));
                }

                // The CRC goes low byte first, the order DecapsulationZenvinix reads it back in.
                trame.Insert(index++, (byte)(crc & 0xFF));
                trame.Insert(index++, (byte)(crc >> 8 & 0xFF));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks in order: STX, at least three bytes, a length field from 2 up to below the data
        /// maximum that fits the list, ETX after the payload, then the CRC when enabled. Any
        /// failure returns false with _trameOK false. On success _cmd, _data and _lenData hold the
        /// message, and the payload length is _len - 1.
        /// </summary>
        static public bool DecapsulationZenvinix(List<byte> trame)
        {
            if (trame.Count == 0) return false;
            UInt16 index = 0;
            UInt16 crctemp = 0x00;

            _trameOK = true;
            _crcOK = false;                                                     // Remise à faux du flag CRC de la trame lue

            if (trame.ElementAt(index++) != ProtocolZenvinix_Cst.STX) {
                _trameOK = false;
                return false;
            }
            // Three bytes are needed before both length bytes can be read.
            if (trame.Count < 3) {
                _trameOK = false;
                return false;
            }
            _len = 0;
            _data.Clear();

            _len = (UInt16)((UInt16)(trame.ElementAt(index++)) << 8);
            _len = (UInt16)(_len + (UInt16)(trame.ElementAt(index++)));
            // For the eight-byte example frame, _len is 2 and lenRequise is 2 + 4 + 2 = 8, so the
            // frame fits exactly.
            int lenRequise = _len + 4 + (_crcEnb ? 2 : 0);                      // STX + longueur + données + ETX (+ CRC)
            // A _len of at least 2 ensures a command plus one payload byte. The last two tests
            // keep every later ElementAt, up to the second CRC byte, inside the list.
            if ((_len < ProtocolZenvinix_Cst.PROTOCOLE_ZENVINIX_DATA_MAX) && (_len >=2) && (_len < trame.Count()) && (lenRequise <= trame.Count())) {

                _lenData = (UInt16)(_len - 1);                                  // Recupere la longueur des données
                _lenTotale = (UInt16)(_len + 5);                                // Longueur totale de la trame

                _cmd = trame.ElementAt(index++);                                // _cmd : commande de la trame

                for (UInt16 i = 0; i < _lenData; i++)
                {
                    // _data was cleared above, so inserting at i appends in order.
                    _data.Insert(i, trame.ElementAt(index++));
                }

                // On a wrong terminator _cmd and _data keep what was read, but the false result
                // and _trameOK mark them as invalid.
                if (trame.ElementAt(index++) != ProtocolZenvinix_Cst.ETX) {
                    _trameOK = false;
                    return false;
                }
                    
                List<byte> datatemp = new List<byte>(_data.ToArray());
                datatemp.Insert(0, _cmd);

                if (_crcEnb == true)
                {
                    byte l2 = trame.ElementAt(index++);
                    byte l1 = trame.ElementAt(index++);
                    // The first CRC byte is the low half, matching the low-then-high order
                    // EncapsulationZenvinix writes.
                    crctemp = (UInt16)((UInt16)(l2) + ((UInt16)(l1 << 8)));         // CRC dans la trame

                    UInt16 ptemp = CalculCRC16Trame(datatemp.ToArray(), (UInt16)datatemp.Count());
                    if (crctemp != ptemp)                                           // Compare le CRC calculé et le CRC dans la trame
                    {
                        _crcOK = false;
                        _trameOK = false;
                        return false;
                    }
                }
                return true;
            }
            // Reached when the length field fails a bound; _data has already been cleared by this
            // point.
            _trameOK = false;
            return false;
        }
    }
}
