/*
 * Defines the time-slot display modes, date error values, counts of holiday and special days and
 * periods, and transfer byte sizes. It also holds three shared TrancheHoraire presets.
 */
using m2000bt.Model.Data.ConfPlagesHoraires;
using System;


namespace m2000bt.Model.Constantes
{
    public static class PlgHoraire_Cst
    {
        public enum E_modeAffPlage
        {
             INDEPENDENT = 0x00,
             SEMAINE_COURTE,
             SEMAINE_LONGUE
        };


        public const byte DATA_ERR_J = 3;
        public const byte DATA_ERR_M = 3;
        public const byte DATA_ERR_A = 3;

        public const byte NB_MAX_PERIODES_FERIER_SPECIAUX = 5;
        /// <summary>
        /// Derived as 5 * 3 = 15.
        /// </summary>
        public const byte NB_MAX_JOURS_FERIER_SPECIAUX = (NB_MAX_PERIODES_FERIER_SPECIAUX * 3);

        public const byte NB_BYTE_TRANSFERT_JOUR = 4;
        public const byte NB_BYTE_TRANSFERT_PERIODE = 7;

        public const byte NB_MAX_PLAGE_HORAIRE = 8;
        /// <summary>
        /// One more than the slot count: 8 + 1 = 9.
        /// </summary>
        public const byte NB_MAX_JOUR_PLAGE_HORAIRE = (NB_MAX_PLAGE_HORAIRE + 1);

        public const byte NB_MAX_TRANCHE_HORAIRE = 4;
        public const byte NB_JOUR_DANS_LA_SEMAINE = 7;

        /// <summary>
        /// Static but not readonly, so the field can be reassigned, and every reader shares the
        /// same instance.
        /// </summary>
        public static TrancheHoraire TrancheHoraireTest = new TrancheHoraire(new System.TimeSpan(4, 4, 4), new System.TimeSpan(5, 5, 5), false);

        /// <summary>
        /// Runs from 00:00:00 to 23:59:59, the whole day to the second.
        /// </summary>
        public static TrancheHoraire TrancheHoraireToujoursValide = new TrancheHoraire(new System.TimeSpan(0, 0, 0), new System.TimeSpan(23, 59, 59), false);

        /// <summary>
        /// Start and end are both 00:00:00.
        /// </summary>
        public static TrancheHoraire TrancheHoraireDefaut = new TrancheHoraire(new System.TimeSpan(0, 0, 0), new System.TimeSpan(0, 0, 0), false);

    }
}
