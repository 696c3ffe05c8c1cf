using m2000bt.Model;
using Xunit;

namespace m2000bt.Tests
{
    public class FicLangueTests
    {
        [Fact]
        public void UnTexteLuApresUnChangementDeLangueVientDansLaNouvelleLangue()
        {
            var avant = FicLangue.Instance.LangueChoisie;
            try
            {
                new FicLangue().LangueChoisie = Langues.FRANCAIS; // set on an instance, read by the static members
                var fr = (FicLangue.S_Annuler, FicLangue.jourSemaine[0]);
                var cles = FicLangue.LanguesOpt;
                FicLangue.Instance.LangueChoisie = Langues.ITALIEN;
                var it = (FicLangue.S_Annuler, FicLangue.jourSemaine[0]);
                Assert.NotEqual(fr, it);
                Assert.Equal(cles, FicLangue.LanguesOpt); // the key saved in language.txt is the same in every language
                FicLangue.Instance.LangueChoisie = Langues.FRANCAIS;
                Assert.Equal(fr, (FicLangue.S_Annuler, FicLangue.jourSemaine[0]));
            }
            finally { FicLangue.Instance.LangueChoisie = avant; }
        }

        [Fact]
        public void LesNomsPourLaCentraleNeGardentQueDesOctets()
        {
            Assert.Equal("ELODIE-1", FicLangue.formatM2000nom("Élodie-1"));
            Assert.All(FicLangue.formatM2000nom("Zoë ∑ 名"), c => Assert.True(c <= 0xFF));
            Assert.Equal("GROUPE A", FicLangue.formatM2000GrpTaille("GROUPE A\0\0\0  "));
            Assert.Equal(20, FicLangue.formatM2000PlageHorTaille(new string('P', 25)).Length);
        }
    }
}
