using Xunit;

namespace m2000bt.Tests
{
    // J23 language and vibration (menu Language).
    public class LanguesTests
    {
        [Fact]
        public void LaLangueEtLaVibrationChoisiesSontGardeesPourLeDemarrageSuivant()
        {
            Appli.Demarrer();
            var ecran = Appli.Faire("menu", "tap 5");
            Assert.Contains("(VIBRATION ON)", ecran);   // no file yet: on
            Assert.Contains("(VIBRATION OFF)", Appli.Faire("tap 4"));
            Assert.Contains("(VIBRATION ON)", Appli.Faire("tap 4"));
            ecran = Appli.Faire("tap 3");
            Assert.Contains("(Aggiorna l'elenco)", ecran);   // the pages are rebuilt in Italian
            Assert.Contains("» Lingua", Appli.Faire("menu"));
            Appli.Faire("tap 5", "tap 1");
            Assert.StartsWith("FRANCAIS", File.ReadAllText(Path.Combine(Appli.Stockage, "m2000bt", "language.txt")));

            ecran = Appli.Demarrer(garderStockage: true);
            Assert.Contains("== Accueil ==", ecran);
            Appli.Initialiser();
            Appli.Connecter();
            Assert.Contains("(VIBRATION ON)", Appli.Faire("menu", "tap 15"));   // kept, in session too
        }
    }
}
