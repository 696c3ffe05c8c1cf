/*
 * Enumerates session access levels, with NONE = 0 for logout and the higher roles following in
 * order.
 */
using System;

namespace m2000bt.Model.Base
{
    public static class ConstSession
    {
        public enum Type
        {
            NONE = 0x00,  // logout
            SUPERADMINISTRATEUR,    // supervisor
            ADMINISTRATEUR,    // admin
            UTILISATEUR,   // basic user
        };

    }
       
}
