/*
 * Holds the fixed directory and file names, the field separator and the section header strings
 * used for the app's saved text data. Each section marker starts with '#', and the list ends with
 * an end marker.
 */
namespace m2000bt.Model.Constantes
{
    public static class AppUsers_file
    {


        public const string STD_DIR_NAME = "m2000bt";
        public const string STD_DIR_NAME_IOS = "data";
        public const string STD_FILE_NAME = "backup_std.txt";
        public const string BIN_FILE_NAME = "backup_std.bin";
        public const string LOG_FILE_NAME = "HISTO";
        public const string LANG_FILE_NAME = "language.txt";

        public const string STD_FILE_NAME_BACKUP_ALL = "BACKUP";
        public const string STD_FILE_NAME_BACKUP_USER = "USERS";
        public const string STD_FILE_NAME_LOGIN = "CONFIG";

        /// <summary>
        /// Being a compile-time false constant, its value is built into every caller that reads it.
        /// </summary>
        public const bool flag_save_in_download_folder = false;
        /// <summary>
        /// The string and char forms hold the same separator, so splitting on either one gives the
        /// same fields.
        /// </summary>
        public const string DATA_SPLIT_STRING = ";";
        public const char DATA_SPLIT_CHAR = ';';

        // 'lignes commencant par '#'
        public const string SECTION_UTILISATEUR = "#UTILISATEURS";
        public const string SECTION_GENERALE = "#GENERALE";
        public const string SECTION_RELAIS = "#RELAIS";
        public const string SECTION_PLAGEHORAIRE = "#PLAGESHORAIRES";
        public const string SECTION_JOURFERIER = "#JOURSFERIES";
        public const string SECTION_PERIODEFERIER = "#PERIODESFERIEES";
        public const string SECTION_JOURSPECIAUX = "#JOURSSPECIAUX";
        public const string SECTION_PERIODESPECIAUX = "#PERIODESPECIAUX";
        public const string SECTION_GROUP = "#GROUPES";
        public const string SECTION_FIN = "#FIN";

    }
}
