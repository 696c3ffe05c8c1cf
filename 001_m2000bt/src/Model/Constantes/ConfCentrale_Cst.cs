namespace m2000bt.Model.Constantes
{
    public static class ConfCentrale_Cst
    {

        public const byte MIN_LEN_NOM = 1;           // nom de centrale au minimum sur 1 caractre
        public const byte MAX_LEN_NOM = 20;          // nom de centrale au maximum sur 20 caractères


        public enum E_ModeM2000
        {
            AUTONOME,
            MASTER,
            SLAVE,
            /// <summary>
            /// NOMAD, SIMPLE, EMISSION, MON_EDS and NOT_CONNECTED all equal AUTONOME (0), so a
            /// switch cannot hold separate cases for them.
            /// </summary>
            NOMAD = AUTONOME, SIMPLE = AUTONOME, EMISSION = AUTONOME, MON_EDS = AUTONOME, NOT_CONNECTED = AUTONOME
        };
    }
}
