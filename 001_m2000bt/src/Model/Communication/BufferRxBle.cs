/*
 * Holds the bytes of one incoming BLE message and two flags, complete and error, that
 * ProtocoleBLE.ReceptionBle sets as packets arrive. WaitReception polls those flags on a separate
 * task until the message is complete, an error is flagged, or BLE_MAX_TIMEOUT seconds pass. On
 * error or timeout it replaces the buffer contents with a single CMD_NACK byte, so the caller
 * reads either the payload or that one byte. reset, or ProtocoleBLE.ResetTrameCompleteFlag, clears
 * the bytes and both flags before the next message.
 */
using m2000bt.Model.Data;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace m2000bt.Model.Communication
{
    public class BufferRxBle
    {
        public List<byte> _dataBuffer;
        public bool _isTrameErreur;
        public bool _isTrameComplete;

        /// <summary>
        /// Constructeur 
        /// </summary>
        public BufferRxBle()
        {
            _dataBuffer = new List<byte>();
            // Capacity only preallocates MAX_BUFFER slots; the list still grows if more bytes are
            // added.
            this._dataBuffer.Capacity = Base.ConstantesBle.MAX_BUFFER;

            _isTrameComplete = false;
            _isTrameErreur = false;
        }

        /// <summary>
        /// reset du buffer
        /// </summary>
        public void reset()
        {
            this._dataBuffer.Clear();

            this._isTrameComplete = false;
            this._isTrameErreur = false;

        }

        /// <summary>
        /// attente 5 secondes max de reception complete sinon erreur
        /// </summary>
        /// <returns></returns>
        public async Task WaitReception()
        {
            Task myTask = new Task(() =>
                {
                    long compteurSeconde = 0;
                    long previousTime = ((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond));
                    long currentTime = ((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond));
                    while (this._isTrameComplete == false && compteurSeconde < Constantes.ProtocolZenvinix_Cst.BLE_MAX_TIMEOUT)
                    {
                        if (((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond)) > previousTime + 1000)
                        {
                            compteurSeconde++;
                            previousTime = ((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond));
                        }
                        if (this._isTrameErreur == true)
                        {
                            // An error forces the counter to the limit, so the loop exits and the
                            // NACK branch below runs.
                            compteurSeconde = Constantes.ProtocolZenvinix_Cst.BLE_MAX_TIMEOUT;
                        }
                    }
                    // Reached only by timeout or error; a complete frame leaves the counter below
                    // the limit and the received bytes untouched.
                    if (compteurSeconde == Constantes.ProtocolZenvinix_Cst.BLE_MAX_TIMEOUT)
                    {
                        compteurSeconde = 0;
                        this._dataBuffer.Clear();
                        this._dataBuffer.Add(Constantes.ProtocolZenvinix_Cst.CMD_NACK);

                    }
                });


            myTask.Start();
            await myTask;
        }
    }
}
