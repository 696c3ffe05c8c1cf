/*
 * Sets up the application shell: the constructor loads the XAML resources, makes
 * MasterDetailPageVw the root page and registers InterfaceFichierManipulation with the
 * DependencyService. The static screen-size properties are shared values for pages to read, and
 * ConnexionCentraleVw sizes its buttons from ScreenWidth80percent; nothing in this file assigns
 * them.
 */
using m2000bt.Model.Data.ListeCentrale;
using m2000bt.Model.Interface;
using m2000bt.View;
using m2000bt.View.MasterDetailConfiguration;
using m2000bt.ViewModel;
using m2000bt.ViewModel.MasterDetailConfiguration;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace m2000bt
{
	public partial class App : Application
	{
        public static int ScreenHeight { get; set; }
        public static int ScreenWidth { get; set; }
        /// <summary>
        /// Read by pages as a ready-made button width, so it must be assigned before those pages
        /// are built, or their WidthRequest gets the default 0.
        /// </summary>
        public static double ScreenWidth80percent { get; set; }

		public App ()
		{
			InitializeComponent ();
            this.MainPage = new MasterDetailPageVw();
            DependencyService.Register<InterfaceFichierManipulation>();
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
	}
}
