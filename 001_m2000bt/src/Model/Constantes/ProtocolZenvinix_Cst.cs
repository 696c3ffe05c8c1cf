namespace m2000bt.Model.Constantes
{
    public static class ProtocolZenvinix_Cst
    {
        /// <summary>
        /// Each value is a one-byte protocol command code. Several codes also have a second name,
        /// listed at the end.
        /// </summary>
        public enum CMD_ZENVINIX
        { /* Codes du protocole */
            RESET_M2000 = 0x68,       // reinitaialise le M2000
            SET_DATE_HEURE = 0x64,              // Set date & time dd/mm/yy hh:mm:ss or 31 00                                        
            GET_CONFIG_RELAY = 0x37,       // Get Relay Config or 43  R623c R07a Nf
            GET_IO_STATUS = 0x31,              // Get Status Inputs & Outputs or 43 31 4 interrogate IO status response: 58,1002,4001,0103,080B
            SET_CONFIG_RELAY = 0x35,       // Set Relay Config (entrees);uint:uint:uint:uint:uint:uint:uint:uint:uint:uint:uint:uint:nom20 
            ACTIVATE_RELAY = 0x3A,   // Active telecommande Usager, type modif (add, plage => toujours 0) id user (1-150 sur 2 car le modulo 10)=(cd usager+1), relay_nu(0|1)  
            EMETEUR_BT = 0x81,    // telecommande expliquer le tableau
            GET_CONFIG_GENERALE = 0x38,              // Config Centrale 
            SET_CONFIG_GENERALE = 0x39,              // Config Centrale 
            TRANSFERT_BLOC_INSERT_V3 = 0x63,
            TRANSFERT_BLOC_BASE_V3 = 0x65,
            WAIT_USER_ID = 0x3B,
            EDIT_USER_BY_ID = 0x47,              // editer un usager par son ID
            GET_USER_BY_NUM = 0x66,              // Obtenir usager par son nombre d'index d'une liste
            GET_USER_BY_NAME = 0x69,              // Obtenir usagers par son nom
            GET_USER_BY_IDX = 0x53,              // recupere les indexs en table d'un congtact
            DELETE_BLOC_USER = 0x2F,              // Destruction de 8 usagers dans la base
            GET_EVENEMENT_RADIO = 0x16,              // Radio IO received 22    // get event radio
            RAZ_EVENEMENT_RADIO = 0x18,        //  remise à zero evenement radio
            GET_PLAGE_HORAIRE = 0x41,              // Obtenir une plage horaire
            SET_PLAGE_HORAIRE = 0x34,             // envoyer une plage horaire
            GET_JOUR_PERIODE_FERIE = 0x43,                 // Lire les periodes et jour feries
            GET_JOUR_PERIODE_SPECIAL = 0x60,		 // Lire les periodes et jour speciaux
            SET_JOUR_FERIE = 0x42,                 // Note les jours feriers
            SET_JOUR_SPECIAL = 0x5F,
            SET_PERIODE_SPECIAL = 0x71,
            SET_PERIODE_FERIE = 0x72,
            CONNEXION = 0x44,
            SET_CONFIG_USERS = 0x45,
            GET_CONFIG_USERS = 0x46,
            SET_GROUPE = 0x48,
            GET_GROUPE = 0x49,
            CMD_ZENVINIX_KEEP_A_LIVE = 0x80,
            SET_ANTIPASSBACK = 0x28,
            GET_VERSION = 0x36,
            // autres noms (V3) des memes commandes, utilises par ProtocolZenvinix
            GET_PERIODE_JOUR_FERIER = GET_JOUR_PERIODE_FERIE, GET_PERIODE_JOUR_SPECIAUX = GET_JOUR_PERIODE_SPECIAL,
            RAZ_ARCHIVE_EVENEMENT = RAZ_EVENEMENT_RADIO, RESET_V3 = RESET_M2000, GET_CONFIG_PLAGE_H_V3 = GET_PLAGE_HORAIRE,
            GET_CONFIG_GROUP_V3 = GET_GROUPE, GET_CONFIG_SESS_V3 = GET_CONFIG_USERS, SET_RELAI = ACTIVATE_RELAY,
            GET_CONF_RELAI_V3 = GET_CONFIG_RELAY, E_S_STATUS = GET_IO_STATUS, KEEP_ALIVE = CMD_ZENVINIX_KEEP_A_LIVE,
            GET_CONF_GEN_V3 = GET_CONFIG_GENERALE, GET_CONF_USER_V3 = WAIT_USER_ID,
        };

        /// <summary>
        /// Codes start at 1000, matching BASE_ERROR_MEMOIRE. Entries without a value count up from
        /// the previous one, so BASE_USER_NON_EXISTANT is 1007 and the explicit 1008 continues the
        /// run.
        /// </summary>
        public enum E_ErrorMemoire
        {
            BASE_SUCCES = 1000,
            BASE_INDEX_ERROR,
            BASE_PLEINE,
            BASE_VIDE,
            BASE_ESPACE_INSUFFISANT,
            BASE_NB_USER_INSUFFISANT,
            BASE_USER_EXISTANT,
            BASE_USER_NON_EXISTANT,
            BASE_LIST_USER_ERRONE = 1008,
            /// <summary>
            /// BASE_NO_ERROR (1050) and BASE_SUCCES (1000) are distinct values, so a test against
            /// one never matches the other.
            /// </summary>
            BASE_NO_ERROR = 1050,
        };

    
        public const ushort BLE_MAX_TIMEOUT = (ushort)(5);       // 5 secondes max. d'attente d'execution d'Une commande Bluetooth

        public const ushort PROTOCOLE_ZENVINIX_DATA_MAX = (ushort)(512);
        public const ushort NB_BYTES_PAR_USER = (ushort)(60);  // 60 byte
        public const ushort NB_BYTES_CONFIG_CENTRALE = (ushort)(50); // 50 (nombre d'object dans l'object ConfgCentrale)
        public const ushort NB_BYTES_PROTOCOL = 5; // 5          soit  (60 + 5) * 8 + 2 = 514

        /// <summary>
        /// These are the ASCII control codes ACK, NAK, STX and ETX.
        /// </summary>
        public const byte CMD_ACK = 0x6;
        public const byte CMD_NACK = 0x15;
        public const byte STX = 0x2;
        public const byte ETX = 0x3;

	    /// <summary>
	    /// One bloc of 8 users takes 8 × 60 = 480 bytes of user data, within the 512-byte
	    /// PROTOCOLE_ZENVINIX_DATA_MAX.
	    /// </summary>
	    public const ushort NB_USER_PER_BLOC = 8; 
	    public const int BASE_ERROR_MEMOIRE = 1000;
}
}
