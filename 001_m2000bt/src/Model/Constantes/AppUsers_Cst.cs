namespace m2000bt.Model.Constantes
{
    /// <summary>
    /// Statique des constantes d'utilisateurs applicatif
    /// </summary>
    public static class AppUsers_Cst
    {

        // Liste des variables constates.
        public const byte MAX_USERS_APP = 5;
        /// <summary>
        /// The limits are bytes, so no length limit here can go above 255.
        /// </summary>
        public const byte MIN_LEN_LOGIN = 1;
        public const byte MAX_LEN_LOGIN = 20;
        public const byte MIN_LEN_PASS = 1;
        public const byte MAX_LEN_PASS = 20;


       

    }
}
