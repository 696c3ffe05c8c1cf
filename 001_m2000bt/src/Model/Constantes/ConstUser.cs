/*
 * Per-user limits: 20-character caps on first and last names, two relay channels and six slave
 * receivers.
 */
namespace m2000bt.Model.Base
{
    public static class ConstUser
    {

        public const byte MAX_LEN_NOM = 20;           // 20
        public const byte MAX_LEN_PRENOM = 20;          // 20
        public const byte NB_MAX_CANAL_RELAIS = 2;
        public const byte NB_MAX_RECEPTEURS_ESCLAVE = 6;       // 6 maximum
    }

}
