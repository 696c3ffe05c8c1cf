/*
 * Four font sizes, 12 to 18 in steps of 2, held as doubles.
 */
namespace m2000bt.Model.Constantes
{
    public static class TamanhoLetras
    {
        public const double TamanhoFonteTabela = 12;
        public const double TamanhoFonteTabelaDados = 14;
        public const double TamanhoFonteTranche = 16;
        public const double TamanhoFonteTrancheDebutFin = 18;
    }
}
