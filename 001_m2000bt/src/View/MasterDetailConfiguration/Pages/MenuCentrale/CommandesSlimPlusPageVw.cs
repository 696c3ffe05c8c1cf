using Xamarin.Forms;
using m2000bt.Model;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale
{
	/// <summary>
	/// Page du menu qui porte la vue telecommande SlimPlus (le menu cree des pages)
	/// </summary>
	public class CommandesSlimPlusPageVw : ContentPage
	{
		/// <summary>
		/// Wraps CommandesSlimPlusVw as a page titled with FicLangue.SlimPlusString.
		/// </summary>
		public CommandesSlimPlusPageVw()
		{
			Title = FicLangue.SlimPlusString;
			Content = new CommandesSlimPlusVw();
		}
	}
}
