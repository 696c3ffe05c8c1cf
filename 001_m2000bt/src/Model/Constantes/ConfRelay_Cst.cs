/*
 * Gives relay counts, the relay config byte size, and enums for relay mode and relay number.
 */
namespace m2000bt.Model.Constantes
{
    public static class ConfRelay_Cst
    {

        public const byte NB_MAX_RELAI_RECEPTEUR = 2;
        public const byte NB_MAX_RELAI_API = 4;
        public const byte NB_BYTE_RELAI_CONFIG = 10;

        public enum E_ModeRelai
        {
            MONOSTABLE = 0,
            TEMPORISE,
            BISTABLE,
        };

        public enum E_NumRelai
        {
            RELAI_1 = 0,
            RELAI_2 = 1,
            RELAI_3 = 2,
            RELAI_4 = 3,
            /// <summary>
            /// This is the count of RELAI_1 to RELAI_4 (values 0 to 3), not a fifth relay.
            /// </summary>
            NB_RELAIS = 4,
        };





    }
}
