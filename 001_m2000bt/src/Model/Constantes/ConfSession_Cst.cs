/*
 * Sets the length limits for session names and passwords, the never (0x00) and permanent (0xFF)
 * time-slot byte values, and the session cap.
 */
namespace m2000bt.Model.Constantes
{
    public static class ConfSession_Cst
    {

        public const byte MAX_LEN_NOM_SESSION = 20;
        public const byte MIN_LEN_NOM_SESSION = 1;

        public const byte MAX_LEN_MOTDEPASSE_SESSION = 20;
        public const byte MIN_MOTDEPASSE_SESSION = 1;

        public const byte SESSION_PLAGE_JAMAIS = 0x00;
        public const byte SESSION_PLAGE_PERMANENT = 0xFF;

        public const ushort NB_MAX_SESSION = 6;

        /// <summary>
        /// Six consecutive values, 0 to 5, each naming one right, such as backup or group
        /// management.
        /// </summary>
        public const byte USERMANAGEMENTFLAG = 0;
        public const byte BACKUPFLAG = 1;
        public const byte BACKUPLOGFLAG = 2;
        public const byte RELAYACTIVATIONFLAG = 3;
        public const byte TIMESLOTMANAGEMENTFLAG = 4;
        public const byte GROUPMANAGEMENTFLAG = 5;
    }
}
