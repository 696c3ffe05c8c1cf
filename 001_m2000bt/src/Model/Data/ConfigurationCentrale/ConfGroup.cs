/*
 * Holds one access group's settings and converts them to and from the byte frame used with the
 * central. ToByte packs two 6-bit relay channels, eight zero bytes, the time slot, a flag byte,
 * _numGroupRWPlus and a length-prefixed name. FromByte reads the same layout after one extra
 * leading byte that holds the group number. The receiver words are edited through
 * setCanalRecepteurs and getCanalRecepteurs and are not part of ToByte.
 */
using m2000bt.Model.Constantes;
using m2000bt.Model.Data;
using m2000bt.Model.ObjetModifie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace m2000bt.Model.Data.ConfigurationCentrale
{
    public class ConfGroup
    {
        public UInt16 _numGroupMemoire;
        public MList<byte> _canalRelais { get; set; }
        public MList<UInt16> _recepteurs { get; set; }
        public byte _numPlageHoraire { get; set; }
        public bool _isPassdroitAntiPassBackTime { get; set; }
        public bool _isPassdroitEntreeConditionnelle { get; set; }
        public bool _isGroupEnable { get; set; }
        public ConfGroup_Cst.E_TypeIdentifiant _typeIdentifiant { get; set; }
        public UInt16 _numGroupRWPlus { get; set; }
        public string _nom { get; set; }

        /// <summary>
        /// Sizes the lists that the other methods index into: two relay channels and six receiver
        /// words. _numGroupRWPlus starts at 0x0FFF, with its twelve low bits set.
        /// </summary>
        public ConfGroup()
        {
            _nom = "";
            _isGroupEnable = true;
            _canalRelais = new MList<byte>();
            for (byte i = 0; i < 2; i++)
            {
                _canalRelais.Add(0);
            }
            _recepteurs = new MList<UInt16>();
            for (byte i = 0; i < 6; i++)
            {
                _recepteurs.Add(0);
            }
            _numGroupMemoire = 0;
            _numPlageHoraire = ConfGroup_Cst.GROUP_PLAGE_PERMANENT;
            _isPassdroitAntiPassBackTime = false;
            _isPassdroitEntreeConditionnelle = false;
            _typeIdentifiant = ConfGroup_Cst.E_TypeIdentifiant.BADGE_EMETTEUR;
            _numGroupRWPlus = 4095;
        }

        public void setNumGroupMemoire(UInt16 value)
        {
            _numGroupMemoire = value;
        }
        public void setCanalRecepteurs(byte numRecepteur, byte numRelai, byte numCanal)
        {
            // Relay n owns bits 3n to 3n+2: the field is cleared, then the channel is ORed in. For
            // relay 2 and channel 5, mask 0x01C0 is cleared and 0x0140 is set. numCanal must be
            // 0–7, because its higher bits are not masked and would spill into the next field.
            ushort _recepteur = _recepteurs.ElementAt(numRecepteur);
            _recepteur &= (ushort)~(0x07 << (numRelai * 3));
            _recepteur |= (ushort)(numCanal << (numRelai * 3));
            _recepteurs.ReplaceAt(numRecepteur, _recepteur);
        }
        public byte getCanalRecepteurs(byte numRecepteur, byte numeroCanal)
        {
            // Reads the field written by setCanalRecepteurs: for word 0x0140 and field 2, (0x0140
            // >> 6) & 7 = 5.
            return (byte)((_recepteurs.ElementAt(numRecepteur) >> (numeroCanal * 3)) & 0x07);
        }
        /// <summary>
        /// Uses a bit layout that differs from ToByte; FromByte follows ToByte, not this method.
        /// </summary>
        public List<byte> ToByteOLD()
        {
            List<byte> lstByte = new List<byte>();
            UInt16 cnt = 0;

            lstByte.Insert(cnt++,Convert.ToByte(((_canalRelais.ElementAt(0)) << 5) & 0xF0 | ((_canalRelais.ElementAt(1) << 2) & 0x1C) | ((_recepteurs.ElementAt(0) >> 10) & 0xFC)));
            lstByte.Insert(cnt++, Convert.ToByte(((_recepteurs.ElementAt(0) >> 2) & 0x02)));
            lstByte.Insert(cnt++, Convert.ToByte(((_recepteurs.ElementAt(0) << 6) & 0x3F)));
            lstByte.Insert(cnt++, Convert.ToByte((_numPlageHoraire >> 2) & 0x03));
            lstByte.Insert(cnt++, Convert.ToByte(((_numPlageHoraire << 6) & 0xC0) + (Convert.ToByte(_isPassdroitAntiPassBackTime) << 5 & 0x20) + (Convert.ToByte(_isPassdroitEntreeConditionnelle) << 4 & 0x10) + (Convert.ToByte(_isGroupEnable) << 3 & 0x08) + (Convert.ToByte(_typeIdentifiant) << 1 & 0x06)));
            lstByte.Insert(cnt++, Convert.ToByte(_numGroupRWPlus >> 8));
            lstByte.Insert(cnt++, Convert.ToByte(_numGroupRWPlus & 0xFF));
            lstByte.Insert(cnt++, Convert.ToByte(_nom.Length));
            for (byte i = 0; i < _nom.Length; i++)
            {
                lstByte.Insert(cnt++, Convert.ToByte(_nom.ToCharArray()[i]));
            }
            return lstByte;
        }

        public List<byte> ToByte()
        {
            List<byte> lstByte = new List<byte>();
            UInt16 cnt = 0;

            // The two 6-bit channels span 12 bits over two bytes. Channel 0 fills bits 7–2 of byte
            // 0 and the top two bits of channel 1 fill bits 1–0; the low four bits of channel 1
            // fill the high nibble of byte 1. Channels 5 and 42 give 0x16 and 0xA0.
            lstByte.Insert(cnt++, Convert.ToByte((_canalRelais.ElementAt(0) << 2) & 0xFC | (_canalRelais.ElementAt(1) >> 4) & 0x03));
            lstByte.Insert(cnt++, Convert.ToByte((_canalRelais.ElementAt(1) << 4) & 0xF0));
            lstByte.Insert(cnt++, Convert.ToByte(0));
            lstByte.Insert(cnt++, Convert.ToByte(0));
            lstByte.Insert(cnt++, Convert.ToByte(0));
            lstByte.Insert(cnt++, Convert.ToByte(0));
            lstByte.Insert(cnt++, Convert.ToByte(0));
            lstByte.Insert(cnt++, Convert.ToByte(0));
            lstByte.Insert(cnt++, Convert.ToByte(0));
            lstByte.Insert(cnt++, Convert.ToByte(0));
            // Only the low nibble is sent, so slot numbers above 15 lose their high bits; FromByte
            // turns 0x0F back into GROUP_PLAGE_PERMANENT.
            lstByte.Insert(cnt++, Convert.ToByte(_numPlageHoraire & 0x0F));
            // Bit 7 is _isPassdroitAntiPassBackTime, bit 6 _isPassdroitEntreeConditionnelle, bit 5
            // _isGroupEnable, bits 4–1 the identifier type and bit 0 stays clear. The masked terms
            // never overlap, so the sum acts as a bitwise OR.
            lstByte.Insert(cnt++, Convert.ToByte(((Convert.ToByte(_isPassdroitAntiPassBackTime) << 7) & 0x80) + ((Convert.ToByte(_isPassdroitEntreeConditionnelle) << 6) & 0x40) + ((Convert.ToByte(_isGroupEnable) << 5) & 0x20) + ((Convert.ToByte(_typeIdentifiant) << 1) & 0x1E)));
            // _numGroupRWPlus is sent high byte first.
            lstByte.Insert(cnt++, Convert.ToByte(_numGroupRWPlus >> 8));
            lstByte.Insert(cnt++, Convert.ToByte(_numGroupRWPlus & 255));
            // One length byte, then one byte per char: Convert.ToByte throws OverflowException for
            // a name over 255 chars or a char above U+00FF.
            lstByte.Insert(cnt++, Convert.ToByte(_nom.Length));
            for (byte i = 0; i < _nom.Length; i++)
            {
                lstByte.Insert(cnt++, Convert.ToByte(_nom.ToCharArray()[i]));
            }
            return lstByte;
        }

        public string ToSaveFile()
        {
            return "string";
        }

        /// <summary>
        /// Needs at least 16 bytes plus the name length; a shorter list throws.
        /// </summary>
        public void FromByte(List<byte> data)
        {
            byte[] tmpData = data.ToArray();
            byte cnt = 0;
            byte size = 0;
            byte byte0 = 0;
            byte byte1 = 0;

            _numGroupMemoire = tmpData[cnt++];
            // Undoes the channel packing in ToByte: bytes 0x16 and 0xA0 give channel 0 = 5 and
            // channel 1 = 0x20 | 0x0A = 42.
            _canalRelais.ReplaceAt(0, (byte)((tmpData[cnt] >> 2) & 0x3F));
            _canalRelais.ReplaceAt(1, (byte)((tmpData[cnt] << 4 & 0x30) | (tmpData[cnt + 1] >> 4 & 0x0F)));
            // cnt still points at the first channel byte, so these ten steps skip both channel
            // bytes and the eight zero bytes and land on the time slot.
            cnt++;
            cnt++;
            cnt++;
            cnt++;
            cnt++;
            cnt++;
            cnt++;
            cnt++;
            cnt++;
            cnt++;

            _numPlageHoraire = (Convert.ToByte(tmpData[cnt] & 0x0F));
            if (_numPlageHoraire == 0x0F) _numPlageHoraire = ConfGroup_Cst.GROUP_PLAGE_PERMANENT;   // 255 goes to the central on 4 bits (ToByte)
            cnt++;
            _isPassdroitAntiPassBackTime = Convert.ToBoolean(tmpData[cnt] & 0x80);
            _isPassdroitEntreeConditionnelle = Convert.ToBoolean(tmpData[cnt] & 0x40);
            _isGroupEnable = Convert.ToBoolean(tmpData[cnt] & 0x20);
            _typeIdentifiant = (ConfGroup_Cst.E_TypeIdentifiant)((tmpData[cnt] >> 1) & 0x0F);
            cnt++;
            byte0 = tmpData[cnt++];
            byte1 = tmpData[cnt++];
            _numGroupRWPlus = Convert.ToUInt16((byte0 << 8) | byte1);
            size = data.ElementAt(cnt++);
            char[] nomTab = new char[size];
            char tmpChr = (char)0x20;
            // Characters outside 32–127 are replaced by '-', so control bytes and bytes above 127
            // never reach _nom.
            for (byte i = 0; i < size; i++)
            {
                tmpChr = (char)data.ElementAt(cnt++);
                if (tmpChr < 32 || tmpChr > 127)
                {
                    tmpChr = '-';
                }
                nomTab[i] = tmpChr;
            }
            _nom = new string(nomTab);
        }
    }
}
