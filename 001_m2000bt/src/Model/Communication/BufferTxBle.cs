/*
 * Holds the outgoing message split into frames, one List<byte> per frame as built by
 * ProtocoleBLE.EncapsulationBle, plus a ready-to-send flag; reset empties both.
 */
using m2000bt.Model.Data;
using System.Collections.Generic;

namespace m2000bt.Model.Communication
{
    public class BufferTxBle
    {
        public List<List<byte>> _trameBuffer;
        public bool _isReadyToSend;

        /// <summary>
        /// Constructeur 
        /// </summary>
        public BufferTxBle()
        {
            _trameBuffer = new List<List<byte>>();
            // Preallocates MAX_PAQUET frame slots, the same limit ReceptionBle applies to incoming
            // frame counts.
            this._trameBuffer.Capacity = Base.ConstantesBle.MAX_PAQUET;
            _isReadyToSend = false;
        }

        /// <summary>
        /// reset du buffer
        /// </summary>
        public void reset()
        {
            this._trameBuffer.Clear();

            this._isReadyToSend = false;
        }
    }
}
