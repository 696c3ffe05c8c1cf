using Xunit;

namespace m2000bt.Tests
{
    public class DemarrageTests
    {
        [Fact]
        public void LeProgrammeDemarreSurLAccueilEtListeLaCentraleApresLeScan()
        {
            var ecran = Appli.Demarrer();
            Assert.Contains("== Home ==", ecran);
            ecran = Appli.Faire("wait 2500");
            Assert.Contains("M2000BT", ecran);
            Assert.Contains("New central", ecran);
            ecran = Appli.Faire("menu");
            Assert.Contains("Language", ecran);
        }
    }
}
