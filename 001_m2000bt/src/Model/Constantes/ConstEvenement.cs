namespace m2000bt.Model.Base
{
    public static class ConstEvenement
    {
        /// <summary>
        /// Every code is spelled out, so inserting a member does not renumber the others, and
        /// editing a value changes the code it matches.
        /// </summary>
        public enum Event
        {
            DEBUT_JN = 0x00,      // debut de journée
            RADIO_VALIDE = 0x01,   // badge/telecommande valide
            PROG_RELAY_BP = 0x02,   // prog relais ?a badge maitre
            PROG_RADIO_BP = 0x03,   // prog usager a badge master
            RADIO_NON_VALIDE = 0x04,   // usager non existant

            DELETE_USER = 0x05,
            BDG_VALIDE = 0x06,   // badge user or navigo valide
            BDG_NON_VALIDE = 0x07,   // badge user or navigo non valide

            RADIO_ANTIPASSBACK = 0x08,
            RADIO_COPY_ERROR = 0x09,
            DISABLE_INPUT_RADIO = 0x0A,
            RADIO_DEFAUT_ROLLING = 0x0B,
            ALARME_INPUT = 0x0C,

            RADIO_HORS_HORAIRE = 0x0D,   // badge/telecommande ok mais hors horaire
            RADIO_HORS_DATE = 0x0E,   // badge/telecommande ok mais hors date (usager)

            RELAI_HORS_HORAIRE = 0x0F, // le relai n'est pas accessible car ilest hors plage horaire    
            BDG_HORS_HORAIRE_USER = 0x10,   // badge user ok mais hors horaire
            BDG_HORS_DATE = 0x11,   // badge user ok mais hors date

            GROUPE_DISABLE = 0x12,
            RELAI_DISABLE = 0x13,
            USER_NON_EXISTANT = 0x14, // badge maitre ou code maitre

            OUV_BP = 0x15,
            PROG_BDG_BP = 0x16,
            CMD_OUV_FORCEE_BLE = 0x17,

            BDG_VALIDATION_KO = 0x18,
            RADIO_ANTIPASSTIME = 0x19,
            BDG_ANTIPASSTIME = 0x1A,
            BDG_ANTIPASSBACK = 0x1B,

            RADIO_HORS_LIEU = 0x1C,			/* radio hors lieu (geolocation) */
            BDG_HORS_LIEU = 0x1D,			/* badge  hors lieu (geolocation) */
            CENTRALE_DEMARRAGE = 0x1E,			/* demarrage de la centrale */

            DISABLE_INPUT_BDG = 0x1F,
            CONNEXION_SMARTPHONE = 0x20,

            /// <summary>
            /// FIN_JN sits at the top of the byte range, and new codes continue after 0x20.
            /// </summary>
            FIN_JN = 0xFF  // fin de journée
        };



        public enum Lecteur
        {
            LECTEUR_1 = 0x00,
            /// <summary>
            /// LECTEUR_2 takes the value 0x01 implicitly.
            /// </summary>
            LECTEUR_2
        }



    }
}
