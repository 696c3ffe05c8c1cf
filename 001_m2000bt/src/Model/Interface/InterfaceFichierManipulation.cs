using System.Collections.Generic;

namespace m2000bt.Model.Interface
{
    /// <summary>
    /// interface pour sauver sur le systeme de fichier
    /// </summary>
    public interface InterfaceFichierManipulation
    {

        // cryptographier des informations dans une cle
        void key_creation();

        string cryptostring(string valueText);

        /// <summary>
        /// This is the inverse of cryptostring, so both must use the same key.
        /// </summary>
        string decryptostring(string encryptedString);

        // sauver un entier dans unefichier cryptée
        void saveserial(int numtemp);

        // lire un entier d'un fichier cryptée
        int getserial();

        //--- criation des fichiers de sauvegarde -------------
        bool testlocation();

        /// <summary>
        /// The test* methods only report a permission, and the demande_* methods ask for it.
        /// </summary>
        bool teststorage();

        void demande_storage();

        void demande_location();

        // fermer application
        void closeApplication();

        // lire et sauver des informations dans le dossier local
        void saveUserData(string text, string filename,  bool flag_save_in_download_folder);

        // save un fichier en creant le filename
        void saveUserDataCreateFilename(string text, bool flag_save_in_download_folder); 

        // save un fichier en effasant et re-creant le filename
        void saveUserDataEraseFilename(string text, bool flag_save_in_download_folder); 
 
        // save un fichier binaire custom
        void saveBinData(List<byte> listByteIn, string filename, bool flag_save_in_download_folder);

        // liste de fichiers en memoire
        string[] GetDirList(string text, bool flag_save_in_download_folder);

        /// <summary>
        /// Reads take the same download-folder flag as the saves, so a file must be read with the
        /// flag it was written with.
        /// </summary>
        string readUserData(string filename,  bool flag_save_in_download_folder);

        // construire la date de la version en format chaine
        string getbuildVersion();


    }
}
