namespace m2000bt.Model.Constantes
{
    public static class CentralUser_Cst
    {
        /// <summary>
        /// Both the last name and the first name allow 1 to 20 characters.
        /// </summary>
        public const byte MIN_LEN_NOM = 1;              // nom au minimum sur 1 caractres
        public const byte MAX_LEN_NOM = 20;             // nom au maximum sur 20 caractères

        public const byte MIN_LEN_PRENOM = 1;           // prénom au minimum sur 1 catactères
        public const byte MAX_LEN_PRENOM = 20;          // prénom au maximum sur 20 caractères


        /// <summary>
        /// recherche au renouvellement des usagers sur la centrale.
        /// </summary>
        public enum SearchMode
        {
            /// <summary>
            /// AUTRE is 0, so an uninitialised SearchMode field reads as AUTRE.
            /// </summary>
            AUTRE,
            PAR_NOM,
            PAR_ID
        };


 
    }
}
