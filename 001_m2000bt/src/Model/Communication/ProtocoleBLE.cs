using System;
using System.Collections.Generic;
using System.Linq;

using m2000bt.Model.Constantes;
using m2000bt.Model.Data;
using m2000bt.Model.Base;


namespace m2000bt.Model.Communication
{
    // Le singleton est bien intiliasié on force
    // pour pas avoir le warning
#pragma warning disable S2696
    public sealed class ProtocoleBLE
    {
        #region Declaration de variable
        //variable 
        private static readonly ProtocoleBLE instance;
        public BufferRxBle BufferRX;
        public BufferTxBle BufferTX;
        private long _datePrecedente;
        public bool _isDataSent;
        private bool _isFirstPaquet;
        private byte _nbBlocToRecept;
        private byte _nbBlocRecepted;

        static ProtocoleBLE()
        {
            // The static constructor creates the single instance once, before Instance is first
            // read.
            instance = new ProtocoleBLE();
        }
        /// <summary>
        /// Constructeur de ProtocoleBLE
        /// </summary>
        ProtocoleBLE()
        {
            BufferTX = new BufferTxBle();
            ReceptionBleInit(); ;
        }
        /// <summary>
        /// variable singleton
        /// </summary>
        public static ProtocoleBLE Instance
        {
            get
            {
                return instance;
            }
        }

        #endregion

        #region Methode Initiales ou sur set PublicVar
        /// <summary>
        /// Méthode d'init de la class 
        /// </summary>
        private void ReceptionBleInit()
        {
            BufferRX = new BufferRxBle();
            _isFirstPaquet = true;
            _nbBlocToRecept = 0;
            _nbBlocRecepted = 0;
        }
        /// <summary>
        /// Clears the received bytes and packet counters but leaves the RX flags. A pending
        /// WaitReception can still see an error or completion.
        /// </summary>
        public void ResetCommunicationBle()
        {
            BufferRX._dataBuffer.Clear();
            _isFirstPaquet = true;
            _nbBlocToRecept = 0;
            _nbBlocRecepted = 0;
        }

        /// <summary>
        /// reset des flags fin de trame
        /// </summary>
        public void ResetTrameCompleteFlag()
        {
            // The flags are cleared here because ResetCommunicationBle does not touch them. Call
            // this before each new exchange.
            BufferTX._trameBuffer.Clear();
            BufferTX._isReadyToSend = false;
            BufferRX._isTrameComplete = false;
            BufferRX._isTrameErreur = false;
            this.ResetCommunicationBle();
        }

        #endregion

        #region Méthode en relation avec la reception et l'envoie des trames
        /// <summary>
        ///  Méthode qui traite les données en recetion et verifie si la trame 
        ///  est corecte
        /// </summary>
        /// <param name="data"> data recçut</param>
        public void ReceptionBle(List<byte> data)
        {
            //variable
            byte coderetour = 0;
            // Packet layout: byte 0 is the packet number starting at 1, byte 1 is the total
            // packets, byte 2 is the payload length, and the payload starts at byte 3. For
            // example, [2,3,5,…] is packet 2 of 3 carrying 5 bytes. A packet shorter than 3 +
            // length throws.
            byte numerotrame = data.ElementAt(0);
            byte nbByteUtil = data.ElementAt(2);
            // This is the arrival time in ms, not a difference. It is compared with the time of
            // the last accepted packet.
            long diffdate = ((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond));

            //Vérification liaison bluetooth 300 ms
            if (this._isFirstPaquet == true)
            {
                // The first packet starts the clock, so it always passes the 300 ms gap check.
                _isFirstPaquet = false;
                this._datePrecedente = ((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond));
            }

            //Vérification liaison bluetooth 300 ms
            if (diffdate > this._datePrecedente + 301)
            {
                // Code 4: more than 301 ms since the previous accepted packet.
                coderetour = 4;
            }
            else
            {
                //Récupération nombre totatal trames
                _nbBlocToRecept = data.ElementAt(1);

                //Verification du nombre totatal trames
                if (_nbBlocToRecept > ConstantesBle.MAX_PAQUET)
                {
                    // Code 2: the announced total exceeds MAX_PAQUET.
                    coderetour = 2;
                }
                else
                {
                    //Verification Trame corecte
                    if (numerotrame == this._nbBlocRecepted + 1)
                    {
                        // Only the next expected number is copied. Numbers must run 1, 2, 3… with
                        // no gap or repeat.
                        for (byte index = 0; index < nbByteUtil; index++)
                        {
                            this.BufferRX._dataBuffer.Add(
                                data.ElementAt(index + 3));
                        }
                    }
                    else
                    {
                        // Code 3: a packet that is out of order or repeated.
                        coderetour = 3;
                    }
                    //derniere trame
                    if (coderetour == 0 && numerotrame == this._nbBlocToRecept)
                    {
                        // The frame completes when the packet number equals the announced total.
                        coderetour = 1;
                    }
                    // This also advances on code 3, but the error branch below resets it to zero.
                    this._nbBlocRecepted++;
                }
            }

            // 0 means more to come, 1 means complete, and 2 to 4 are errors. An error drops the
            // partial data and counters, so the next frame must restart at packet 1.
            switch (coderetour)
            {
                case 1:
                    // _isFirstPaquet stays false after completion. Reset before the next frame, or
                    // its first packet is timed against this one.
                    this.BufferRX._isTrameComplete = true;
                    this.BufferRX._isTrameErreur = false;
                    break;
                case 2:
                case 3:
                case 4:
                    this.BufferRX._isTrameErreur = true;
                    this.ResetCommunicationBle();
                    break;
                default:
                    // Only a good intermediate packet renews the 300 ms reference.
                    this._datePrecedente = ((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond));
                    break;
            }
        }

        /// <summary>
        /// Returns 1 for a single-packet frame that is done, 0 if more follow, 3 if the total is
        /// not below MAX_PAQUET, and 2 if this is not packet 1. The multi-packet branch copies 18
        /// bytes from index 2, so the packet needs at least 20 bytes.
        /// </summary>
        private byte ReceptionBle1erpaquet(List<byte> data)
        {
            byte numerotrame = data.ElementAt(0);

            //vérifie l'ordre de reception
            if (numerotrame == 1)
            {
                //Récupération nombre totatal trames
                this._nbBlocToRecept = data.ElementAt(1);

                //Verification du nombre totatal trames
                if (this._nbBlocToRecept < ConstantesBle.MAX_PAQUET)
                {
                    //Verification numero de trame égale nb carac reçut
                    if (numerotrame == this._nbBlocToRecept)
                    {
                        byte nbByteUtil = data.ElementAt(2);
                        for (byte index = 0; index < nbByteUtil; index++)
                        {
                            this.BufferRX._dataBuffer.Add(
                                data.ElementAt(index + 3));
                        }
                        this._nbBlocRecepted++;
                        return 1;
                    }
                    else
                    {
                        //ajout des données utiles dans la liste
                        for (byte index = 0; index < 18; index++)
                        {
                            this.BufferRX._dataBuffer.Add(
                                data.ElementAt(index + 2));
                        }
                        this._nbBlocRecepted++;
                        return 0;
                    }
                }
                else
                {
                    return 3;
                }

            }
            else
            {
                return 2;
            }
        }

        /// <summary>
        /// Returns 1 on the last packet, 0 if more follow, and 4 if out of order. On the last
        /// packet byte 1 is the length and the payload starts at 2. Other packets carry 19 bytes
        /// from index 1 and need at least 20 bytes.
        /// </summary>
        private byte ReceptionBleNemepaquet(List<byte> data)
        {
            byte numerotrame = data.ElementAt(0);

            //vérifie l'ordre de reception
            if (numerotrame == this._nbBlocRecepted + 1)
            {
                //derniere reception
                if (numerotrame == this._nbBlocToRecept)
                {
                    byte nbByteUtil = data.ElementAt(1);

                    //ajout des données utiles dans la liste
                    for (byte index = 0; index < nbByteUtil; index++)
                    {
                        this.BufferRX._dataBuffer.Add(
                            data.ElementAt(index + 2));
                    }
                    this._nbBlocRecepted++;
                    return 1;

                }
                else
                {
                    //ajout des données utiles dans la liste
                    for (byte index = 0; index < 19; index++)
                    {
                        this.BufferRX._dataBuffer.Add(
                            data.ElementAt(index + 1));
                    }
                    this._nbBlocRecepted++;
                    return 0;
                }
            }
            else
            {
                return 4;
            }
        }

        /// <summary>
        ///  Méthode qui réorganise les données pour l'envoies en envoie maximun
        /// </summary>
        /// <param name="data">list<byte> </param>
        /// <returns>retourn true or false si données ok à envoyer</returns>
        public bool EncapsulationBle(List<byte> data)
        {
            //Variable
            byte nombrePaquet = 0;
            // Splits data into packets of up to 17 payload bytes, each with a 3-byte header of
            // number, total and length. For example, 40 bytes give 3 packets carrying 17, 17 and
            // 6. The packet count is a byte, so data must stay within 4335 bytes (255 × 17).
            byte paquetEnCours = 0;
            byte numeroTrame = 1;

            ushort lengthdata = (ushort)data.Count;
            byte reste = 0;

            //calcul du nombre de paquet à renvoyer;
            nombrePaquet += (byte)(lengthdata / 17);
            if ((byte)(lengthdata % 17) != 0)
            {
                nombrePaquet++;
            }

            //boucle pour le nombre de paquet à envoyer;
            while (paquetEnCours < nombrePaquet)
            {
                //d"termine la taille du paquet utile
                if (nombrePaquet - paquetEnCours == 1)
                {
                    // lengthdata drops by 17 per packet, so here it holds the remainder. For
                    // example, 40 → 23 → 6.
                    reste = (byte)lengthdata;
                }
                else
                {
                    reste = 17;
                }

                //Création du paquet à envoyer.
                BufferTX._trameBuffer.Add(new List<byte>());

                //envoyer le numéro de la trame, le nombre total de trames et le numéro de la trame+la donnée
                BufferTX._trameBuffer.ElementAt(paquetEnCours).Insert(0, numeroTrame);
                BufferTX._trameBuffer.ElementAt(paquetEnCours).Insert(1, nombrePaquet);
                BufferTX._trameBuffer.ElementAt(paquetEnCours).Insert(2, reste);

                // encapsulation par paquet de 17 octets 17
                ushort i = (ushort)(paquetEnCours * 17);
                // Packet k takes data from offset k × 17.
                BufferTX._trameBuffer.ElementAt(paquetEnCours).InsertRange(3, data.GetRange(i, reste));

                //mise-à jour du nombre de caractère restant a envoyés
                lengthdata -= 17;
                paquetEnCours++;
                numeroTrame++;

            }
            // Always true. Empty data adds no packet.
            return true;
        }
        #endregion
    }
}
