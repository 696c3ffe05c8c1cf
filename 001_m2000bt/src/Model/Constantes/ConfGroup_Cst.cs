namespace m2000bt.Model.Constantes
{
    public static class ConfGroup_Cst
    {

        public const byte MAX_CANAUX_EMETTEUR = 5;       // restant
        public const byte MAX_CANAUX_EMET_BADGE = 7;       // restant

        public const byte MAX_LEN_NOM_GROUP = 20;          // nom du group sur 20 digits maxi
        public const byte MIN_LEN_NOM_GROUP = 1;           // nom du group sur 1 digit mini


        /// <summary>
        /// The two ends of the byte range are reserved: 0x00 means never and 0xFF means always.
        /// </summary>
        public const byte GROUP_PLAGE_JAMAIS = 0x00;
        public const byte GROUP_PLAGE_PERMANENT = 0xFF;

        public const ushort NB_MAX_GROUP = 32;
        /// <summary>
        /// ConfSession_Cst.NB_MAX_SESSION also holds 6; keep the two equal.
        /// </summary>
        public const ushort NB_MAX_SESSION = 6;

        /// <summary>
        /// These repeat values found elsewhere, 2 as in ConfRelay_Cst.NB_MAX_RELAI_RECEPTEUR and 6
        /// as in ConstUser.NB_MAX_RECEPTEURS_ESCLAVE.
        /// </summary>
        public const byte NB_CANAL_RELAI_RECEPTEUR_LOCAL = 2;
        public const byte NB_RELAI_TMP = 2;
        public const byte NB_RECEPTEUR_TMP = 6;

        /// <summary>
        /// fixe l'origine de l'identifiant ajoutée à user ou emetteur
        /// </summary>
        public enum E_TypeIdentifiant
        {
            BADGE,
            EMETTEUR,
            BADGE_EMETTEUR
        };


    }
}
