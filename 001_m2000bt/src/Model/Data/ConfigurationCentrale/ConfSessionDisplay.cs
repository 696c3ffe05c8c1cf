/*
 * Pairs a session name with its number; the parameterless constructor gives an empty name and
 * number 0.
 */
namespace m2000bt.Model.Data.ConfigurationCentrale
{
    public class ConfSessionDisplay
    {

        public string _nom { get; set; }
        public byte _numSession { get; set; }

        public ConfSessionDisplay()
        {
            _nom = "";
            _numSession = 0;
        }

        public ConfSessionDisplay(string nomtmp, byte numidx)
        {
            _nom = nomtmp;
            _numSession = numidx;
        }
    }
}
