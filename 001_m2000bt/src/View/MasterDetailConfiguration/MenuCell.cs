/*
 * Menu row cell: an image cell 50 units high whose text uses the same hex colour as the detail
 * navigation bar.
 */
using Xamarin.Forms;
using m2000bt.Model;
using m2000bt.Model.Base;
using m2000bt.View.MasterDetailConfiguration.Pages.HomePage;

namespace m2000bt.View.MasterDetailConfiguration
{
    public class MyMenuCell : ImageCell
    {
        public MyMenuCell()
		{
            Height = 50;
            TextColor = Color.FromHex("#204474");
		} 
	}
}
