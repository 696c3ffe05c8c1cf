/*
 * Decodes a 12-byte radio event record, received as a byte list, into typed fields and display
 * strings, and turns the record's 32-bit timestamp into a DateTime. FromBytes reads the fields in
 * a fixed order. It then picks a localized channel label from FicLangue, depending on whether the
 * event type is a badge event, and passes the timestamp to TimeTotm. TimeTotm relies on leapyear,
 * days_in_year and days_in_month. It also briefly changes the instance's month_days table, so
 * calls on one instance must not overlap.
 */
using m2000bt.Model.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace m2000bt.Model.Data
{
    public class EvenementRadio
    {
        /// <summary>
        /// Byte length of one record as FromBytes reads it: receiver, type, channel/ID nibble byte,
        /// three ID bytes, relay, one skipped byte and four timestamp bytes.
        /// </summary>
        public const ushort EVENT_SIZE = 12;

        const int FEBRUARY                  = 2;
        const int STARTOFTIME               = 1970;
        /// <summary>
        /// Seconds per day; TimeTotm uses it to split the timestamp into whole days and the seconds
        /// within the last day.
        /// </summary>
        const ulong SECDAY                   = ((ulong)86400);
        const ulong SECYR                    = (SECDAY * 365);
        /* Parameters used to convert the time_t value to a broken down time */

        public ConstEvenement.Event _type { get; set; }
        public DateTime _date { get; set; }
        public uint _numeroId { get; set; }
        public byte _numeroRecepteur { get; set; }
        public byte _numeroRelais { get; set; }
        public byte _canal { get; set; }
        public string _numeroIdStr { get; set; }
        public string _canalLecteurStr { get; set; }
        /// <summary>
        /// Days per month, January first; index 1 is February and holds 29 only while TimeTotm
        /// walks a leap year.
        /// </summary>
        int[] month_days = new int[12] {31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};

        /// <summary>
        /// A year counts as leap exactly when it is divisible by 4, e.g. 2024 gives true and 2023
        /// false.
        /// </summary>
        public bool leapyear(int year)
        {
            if ((year % 4) == 0)
                return true;
            else
                return false;
        }

        public int days_in_year(int year)
        {
            if (leapyear(year))
                return 366;
            else
                return 365;
        }

        /// <summary>
        /// month is 1-based, 1 to 12; any other value throws IndexOutOfRangeException.
        /// </summary>
        public int days_in_month(int month)
        {
            return month_days[month - 1];
        }

        /// <summary>
        /// Converts seconds since the 1970 epoch by splitting off the time of day, then subtracting
        /// whole years, then whole months. Example: tim = 2682061 gives dayno 31 and dayclock 3661,
        /// so 01:01:01. 31 is below 365, so the year stays 1970. January's 31 days are subtracted,
        /// leaving 0 in month 2, which gives day 1 of February 1970.
        /// </summary>
        public DateTime TimeTotm(ulong tim)
        {
            int year;
            ulong dayclock, dayno;
            int hour, minute, second;

            dayno    = tim / SECDAY;
            dayclock = tim % SECDAY;

            hour   = (int)(dayclock / 3600);
            minute = (int) ((dayclock % 3600) / 60);
            second = (int) ((dayclock % 3600) % 60);

            // Starts at the epoch year and subtracts each full year's length until the remaining
            // day count fits inside the current year.
            for (year = STARTOFTIME; dayno >= (ulong)days_in_year(year); year++)
                dayno -= (ulong)days_in_year(year);
            int Year = year;
            // February is patched to 29 before the month walk and restored right after, so in a
            // leap year a remaining day number of 59 lands on February 29 instead of March 1.
            if (leapyear(Year))
                month_days[1] = 29;
            // year is reused here as the month counter, starting at 1.
            for (year = 1; dayno >= (ulong)days_in_month(year); year++)
                dayno -= (ulong)days_in_month(year);
            month_days[1] = 28;

            int Month = year;
            // dayno is 0-based within the month, hence the +1.
            int Day = ((int)dayno) + 1;
            return new DateTime(Year, Month, Day, hour, minute, second);
        }

        /// <summary>
        /// Parameterless instance; _numeroRecepteur and _numeroRelais keep their default 0.
        /// </summary>
        public EvenementRadio()
        {
            _type = ConstEvenement.Event.DEBUT_JN;
            _date = new DateTime(2000,1,1,0,0,0);
            _numeroId = 0;
            _canal = 0;
            _numeroIdStr = "";
            _canalLecteurStr = "";
        }

        /// <summary>
        /// Unlike FromBytes, this fills _numeroIdStr even when numeroId is 0, giving "0".
        /// </summary>
        public EvenementRadio(ConstEvenement.Event type, DateTime date,
            uint numeroId, byte noCanal)
        {
            _type = type;
            _date = date;
            _numeroId = numeroId;
            _canal = noCanal;
            _numeroIdStr = _numeroId.ToString();
            _canalLecteurStr = _canal.ToString();
        }

        /// <summary>
        /// Day/month/four-digit year; in a .NET custom format the slash is replaced by the current
        /// culture's date separator.
        /// </summary>
        public string getDayDate()
        {
            return _date.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// Reads only the first EVENT_SIZE bytes, by position with a running index; any further
        /// bytes are ignored.
        /// </summary>
        public void FromBytes(List<byte> data)
        {
            byte tmp = 0;
            ushort count = 0;
            bool calc = false;
            try
            {
                /*********** Numero Recepteur 1 octets *****************************/
                this._numeroRecepteur = data.ElementAt(count++);
                /*********** Type evenement 1 octets *******************************/
                this._type = (ConstEvenement.Event)data.ElementAt(count++);
                /*********** Canal + octet de poids fort de Numero Id 1 octets ******/
                tmp = data.ElementAt(count++);
                // The third byte packs the channel in its high nibble (0 to 15) and bits 24 to 27
                // of the ID in its low nibble; e.g. 0x3A gives channel 3 and ID high bits 0xA.
                this._canal = (byte)(tmp >> 4);
                /*********** Numero Id 4 octets ************************************/
                this._numeroId = (((uint)(tmp & 0x0F)) << 24) + (((uint)data.ElementAt(count++)) << 16) + (((uint)data.ElementAt(count++)) << 8) + ((uint)data.ElementAt(count++));
                /*********** Numero Relais 1 octets ********************************/
                this._numeroRelais = data.ElementAt(count++);

                // A zero ID is shown as an empty string rather than "0".
                if (this._numeroId == 0) 
                    this._numeroIdStr = "";
                else 
                    this._numeroIdStr = this._numeroId.ToString();
  
                /* Si cest un event Badge !!! */
                if( (this._type == ConstEvenement.Event.BDG_VALIDATION_KO) ||
                    (this._type == ConstEvenement.Event.BDG_ANTIPASSTIME) ||
                    (this._type == ConstEvenement.Event.BDG_ANTIPASSBACK) ||
                    (this._type == ConstEvenement.Event.BDG_HORS_LIEU) ||
                    (this._type == ConstEvenement.Event.DISABLE_INPUT_BDG))
                    calc = true;

                // For the five badge types the label depends only on whether the channel is zero
                // (entry 5) or not (entry 6). For other types the channel value itself indexes the
                // label table, and channel 0 gives an empty label.
                if (calc)
                {
                    if (this._canal == 0)
                        this._canalLecteurStr = FicLangue.S_CanauxUtilisateurs[5];
                    else
                        this._canalLecteurStr = FicLangue.S_CanauxUtilisateurs[6];
                }
                else if (this._canal != 0) 
                    this._canalLecteurStr = FicLangue.S_CanauxUtilisateurs[this._canal];
                else 
                    this._canalLecteurStr = "";
                
                // Byte 7 is stepped over without being decoded.
                count++; // SAUTER LE CODE IKG
                ulong val1 = (ulong)data.ElementAt(count++);
                ulong val2 = (ulong)data.ElementAt(count++);
                ulong val3 = (ulong)data.ElementAt(count++);
                ulong val4 = (ulong)data.ElementAt(count++);
                // The four bytes are big-endian: 0x00 0x28 0xEC 0xCD give 2682061 seconds.
                ulong timer = (val1 << 24) + (val2 << 16) + (val3 << 8) + val4;
                /*********** Date heure 4 octets ***********************************/
                this._date = TimeTotm(timer);
            }
            catch
            {
                // Any exception, such as a list shorter than 12 bytes, resets every field to the
                // parameterless constructor's defaults, with receiver and relay set to 0.
                this._numeroRecepteur = 0;
                this._type = ConstEvenement.Event.DEBUT_JN;
                this._numeroId = 0;
                this._canal = 0;
                this._numeroRelais = 0;
                this._date = new DateTime(2000, 1, 1, 0, 0, 0);
                this._canalLecteurStr = "";
                this._numeroIdStr = "";
            }
        }
    }
}
