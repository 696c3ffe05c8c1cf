/*
 * Holds one relay's settings and converts them to and from an eight-byte frame. The mode is kept
 * both as E_ModeRelai and as a localized S_ModeRelais label, and each public setter updates the
 * other, so ModeString and ModeEnum stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using m2000bt.Model.Constantes;
using static m2000bt.Model.Constantes.ConfRelay_Cst;
using static m2000bt.Model.FicLangue;

namespace m2000bt.Model.Data.ConfigurationCentrale
{
    public class ConfRelais
    {
        private E_ModeRelai _modeEnum { get; set; }
        /// <summary>
        /// An enum value other than the three named ones leaves the previous label in place.
        /// </summary>
        public E_ModeRelai ModeEnum { get { return _modeEnum; } set { _modeEnum = value; if (value == E_ModeRelai.MONOSTABLE) { _modeString = S_ModeRelais[0]; } else if (value == E_ModeRelai.BISTABLE) { _modeString = S_ModeRelais[1]; } else if (value == E_ModeRelai.TEMPORISE) { _modeString = S_ModeRelais[2]; } } }
        private string _modeString { get; set; }
        public string ModeString
        {
            get{ return _modeString; }
            set
            {
                _modeString = value;
                // An unknown label is stored but leaves the enum unchanged.
                if (value == S_ModeRelais[0]) { _modeEnum = E_ModeRelai.MONOSTABLE; }
                else if (value == S_ModeRelais[1]) { _modeEnum = E_ModeRelai.BISTABLE; }
                else if (value == S_ModeRelais[2]) { _modeEnum = E_ModeRelai.TEMPORISE; }
            }
        }
        public TimeSpan _tempoRelais;
        public bool _isConditionnalInputEnable;
        public bool _isRelaiEnable;
        public byte _numPlgHorGestionNormale;
        public byte _numPlgHorOuvertureForcee;

        public ConfRelais()
        {
            // Goes through the ModeEnum setter so that the label is filled in too.
            ModeEnum = E_ModeRelai.MONOSTABLE;
            _tempoRelais = new TimeSpan(0, 0, 0);
            _isConditionnalInputEnable = false;
            _isRelaiEnable = true;
            _numPlgHorGestionNormale = 0;
            _numPlgHorOuvertureForcee = 0;
        }
        public List<byte> ToByte()
        {
            List<byte> lstByte = new List<byte>();
            UInt16 cnt = 0;

            lstByte.Insert(cnt++, Convert.ToByte(_isRelaiEnable));
            lstByte.Insert(cnt++, Convert.ToByte(_isConditionnalInputEnable));
            lstByte.Insert(cnt++, Convert.ToByte(ModeEnum));
            // Only the Hours, Minutes and Seconds components are sent, so days are dropped: 1 day
            // 2 h 30 min goes out as 2, 30, 0. A negative span throws OverflowException.
            lstByte.Insert(cnt++, Convert.ToByte(_tempoRelais.Hours));
            lstByte.Insert(cnt++, Convert.ToByte(_tempoRelais.Minutes));
            lstByte.Insert(cnt++, Convert.ToByte(_tempoRelais.Seconds));
            lstByte.Insert(cnt++, _numPlgHorGestionNormale);
            lstByte.Insert(cnt++, _numPlgHorOuvertureForcee);
            return lstByte;
        }
        public void FromByte(List<byte> data)
        {
            byte cnt = 0;
            _isRelaiEnable = Convert.ToBoolean(data.ElementAt(cnt++));
            _isConditionnalInputEnable = Convert.ToBoolean(data.ElementAt(cnt++));
            // The mode byte is cast without a range check; through the setter, an unknown value
            // keeps the old label.
            ModeEnum = (ConfRelay_Cst.E_ModeRelai)(data.ElementAt(cnt++));
            // C# evaluates arguments left to right, so the three reads take hours, minutes and
            // seconds in the order ToByte wrote them.
            _tempoRelais = new TimeSpan(0, data.ElementAt(cnt++), data.ElementAt(cnt++), data.ElementAt(cnt++));
            _numPlgHorGestionNormale = (data.ElementAt(cnt++));
            _numPlgHorOuvertureForcee = (data.ElementAt(cnt++));
        }
    }
}
