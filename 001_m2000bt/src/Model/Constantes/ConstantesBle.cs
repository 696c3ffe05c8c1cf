namespace m2000bt.Model.Base
{
    public static class ConstantesBle
    {
        // taille d'un paquet simple non fregmenté
        public const byte NB_BYTE_PROTOCOLE_PAQUET_UNIQUE = (1 + 1 + 1);

        // taille d'un paquet simple d'un paquet fragmenté
        public const byte NB_BYTE_PROTOCOLE_PAQUET = (1);

        // information special en debut de paquet fragmenté
        public const byte NB_BYTE_PROTOCOLE_PREMIER_PAQUET = (1 + 1);

        // information special en fin de paquet fragmenté
        public const byte NB_BYTE_PROTOCOLE_DERNIER_PAQUET = (1 + 1);

        // maximum de byte d'un premier paquet fragmenté
        public const byte MAX_DATA_PREMIER_PAQUET_BLE = (byte)(20 - NB_BYTE_PROTOCOLE_PREMIER_PAQUET);

        // maximum de byte utiles d'un paquet fragmenté
        public const byte MAX_DATA_PAQUET_BLE = (byte)(20 - NB_BYTE_PROTOCOLE_PAQUET);

        // maximum de byte utiles d'un paquet fragmenté
        public const byte MAX_DATA_PAQUET_BLE_NEW = (byte)(20 - NB_BYTE_PROTOCOLE_DERNIER_PAQUET - NB_BYTE_PROTOCOLE_PAQUET);

        // maximum de byte utiles d'un paquet non fragmenté
        public const byte MAX_DATA_PAQUET_UNIQUE_BLE = (byte)(20 - NB_BYTE_PROTOCOLE_PAQUET_UNIQUE);

        /// <summary>
        /// The formulas above use the literal 20 rather than this constant, so changing it alone
        /// does not move them.
        /// </summary>
        public const byte MAX_BYTE_PAR_PAQUET = 20;

        // defini le maximum de paquet fragmenté de 19, ou 18 d'un commande
        public const byte MAX_PAQUET = 31;

        public const ushort MAX_BUFFER = 512;

        // tout les 10 secondes le smartphone doit envoyer une commande si il ne veut pas être deconnecté
        public const ushort KEEP_ALIVE_TIMER = 10;

    }

}
