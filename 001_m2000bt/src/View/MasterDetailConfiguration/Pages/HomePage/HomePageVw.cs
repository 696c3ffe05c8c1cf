/*
 * Home page whose title and whole body are bound to HomePageVwMdl. The view model changes what the
 * page shows by changing HomePageContent. The hardware back button is sent to the app's home
 * navigation instead.
 */
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.HomePage;
using m2000bt.View.FormulaireView;
using m2000bt.UILib.Renderer.SwitchType;
using m2000bt.Model.Converters;
using m2000bt.ViewModel.FormulaireView;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.Exceptions;
using Plugin.BLE.Abstractions;
namespace m2000bt.View.MasterDetailConfiguration.Pages.HomePage
{
    public class HomePageVw : ContentPage
    {
       
        public HomePageVw()
        {
            this.SetBinding(TitleProperty, "HomePageTitle");
            SetBinding(ContentProperty, new Binding("HomePageContent"));
            BindingContext = new HomePageVwMdl();  
        }


        /// <summary>
        /// Sends the back button to MyAppNavigationPage.retourAccueil instead of the default back
        /// handling.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Returning true stops the back button from working. 
            m2000bt.Model.ObjetModifie.MyAppNavigationPage.retourAccueil();
            return true;
        }
    }
}
