/*
 * Holds field sizes for a MAC name, a version number and a user count, plus VERSAOANTIGA set to 0.
 */
namespace m2000bt.Model.Constantes
{
    public static class Iphone_Android
    {

        public const int Taille_Nom_MAC = 12;
        public const int Taille_Num_Version = 2;
        public const int Taille_Num_Utilisateurs = 2;
        public const int VERSAOANTIGA = 0;
    }

}
