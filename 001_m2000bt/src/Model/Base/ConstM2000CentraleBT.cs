/*
 * Holds fixed values for the central unit: a default name, admin login and password as character
 * arrays, a packet data count, a 32-bit identifier, a user-size limit and user-management command
 * kinds.
 */
using System;

namespace m2000bt.Model.Base
{
    public static class ConstConfigCentrale
    {
        public static readonly char[] baseNom = { 'M', '2', '0', '0', '0', 'B', 'T' };
        public static readonly char[] baseLoginAdmin = { 'a', 'd', 'm', 'i', 'n'};
        public static readonly char[] basePassAdmin = { '0', '0', '0', '0', '0' };
        public const byte NB_DATA_IN_SPECIFIQUE_PAQUET_ADV = 7;
        public const UInt32 UNIQUE_ID_M2000_BT = 0x6D35DE4C;
        public const byte TAILLE_MAX_USERS = 60;
        public enum cmdGestionUser
        {
            AJOUTER,
            CHERCHER,
            VISUALISER
        }
    }
}
