/*
 * Switch subclass holding an ON text and an OFF text, set together through setTextsSwitch; the
 * constructor does no setup.
 */
using m2000bt.Model.ObjetModifie;
using Xamarin.Forms;

namespace m2000bt.UILib.Renderer.SwitchType
{
    public class MySwitch: Switch
    {
        public string _textON;
        public string _textOFF;
		
		public MySwitch()
		{
			
		
        }

		public void setTextsSwitch(string textON, string textOFF)
		{
			_textON = textON;
			_textOFF = textOFF;
		}

	}
}
