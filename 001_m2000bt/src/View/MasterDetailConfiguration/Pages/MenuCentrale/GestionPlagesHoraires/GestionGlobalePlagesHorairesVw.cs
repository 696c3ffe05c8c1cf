/*
 * Builds the entry menu for schedule settings: five grey buttons, each bound to a command on
 * GestionGlobalePlagesHorairesVwMdl, grouped into three stacks inside a blue main stack. The
 * stacks split the menu into time ranges alone, then holiday days and holiday periods, then
 * special days and special periods. The view model is assigned as BindingContext only after the
 * layout is built, and its command bindings resolve at that moment. Pressing the hardware back
 * button sends the user to the home screen through the shared navigation page instead of popping
 * this page.
 */
#region using
using Xamarin.Forms;
using m2000bt.View;
using m2000bt.UILib;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.Model;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires;
#endregion

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires
{
    /// <summary>
    /// Page d'accueil de la gestion des plages horaires
    /// </summary>
    public class GestionGlobalePlagesHorairesVw : ContentPage
    {
        #region constructeur

        /// <summary>
        /// constructeur
        /// </summary>
        public GestionGlobalePlagesHorairesVw()
        {
            Title = FicLangue.S_titreGestionPlagesHorairesGlobal;


            // The 50-unit spacing sits between the three button groups, not between the buttons
            // inside a group, because each group is its own inner stack with default spacing.
            StackLayout lStkMainLayout = new StackLayout
            {
                Padding = new Thickness(0, 20, 0, 0),
                BackgroundColor = Xamarin.Forms.Color.FromHex("#204474"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 50,
            };

            StackLayout lStkButton1 = new StackLayout();
            // Every button takes 80% of the screen width and is centred, so all five line up in
            // one column.
            MyButtonGray lBtnPlageHoraire = new MyButtonGray
            {
                Image = "ic_adduser_blue_up.png",
                BackgroundColor = Xamarin.Forms.Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.S_ButtPlagesHoraires
            };
            // Each button is given an up image name and a down image name, the same pair for all
            // five buttons here.
            lBtnPlageHoraire.setPathsImage("ic_adduser_blue_up", "ic_adduser_blue_down");

            // Only the binding path is set here; the command is resolved later against the view
            // model assigned at the end of the constructor.
            lBtnPlageHoraire.SetBinding(Button.CommandProperty, "GestionPlagesHorairesCommand");
            lStkButton1.Children.Add(lBtnPlageHoraire);

            StackLayout lStkButton2 = new StackLayout();
            // The second group holds two buttons, for holiday days and for holiday periods.
            MyButtonGray lBtnJF = new MyButtonGray()
            {
                Image = "ic_adduser_blue_up.png",
                BackgroundColor = Xamarin.Forms.Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.S_ButtJoursFerier
            };
            lBtnJF.setPathsImage("ic_adduser_blue_up", "ic_adduser_blue_down");
            lBtnJF.SetBinding(Button.CommandProperty, "GestionJoursFeriesCommand");

            MyButtonGray lBtnPFeries = new MyButtonGray
            {
                Image = "ic_adduser_blue_up.png",
                BackgroundColor = Xamarin.Forms.Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.S_ButtPeriodesFeries
            };
            lBtnPFeries.setPathsImage("ic_adduser_blue_up", "ic_adduser_blue_down");

            lBtnPFeries.SetBinding(Button.CommandProperty, "GestionPeriodesFeriesCommand");

            lStkButton2.Children.Add(lBtnJF);
            lStkButton2.Children.Add(lBtnPFeries);


            StackLayout lStkButton3 = new StackLayout();
            // The third group holds two buttons, for special days and for special periods.
            MyButtonGray lbtnJspeciaux = new MyButtonGray
            {
                Image = "ic_adduser_blue_up.png",
                BackgroundColor = Xamarin.Forms.Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.S_ButtJoursSpeciaux
            };
            lbtnJspeciaux.setPathsImage("ic_adduser_blue_up", "ic_adduser_blue_down");
            lbtnJspeciaux.SetBinding(Button.CommandProperty, "GestionJoursSpeciauxCommand");

            MyButtonGray lbtnPSpeciales = new MyButtonGray
            {
                Image = "ic_adduser_blue_up.png",
                BackgroundColor = Xamarin.Forms.Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.S_ButtPeriodesSpecialles
            };
            lbtnPSpeciales.setPathsImage("ic_adduser_blue_up", "ic_adduser_blue_down");
            lbtnPSpeciales.SetBinding(Button.CommandProperty, "GestionPeriodesSpecialesCommand");
            lStkButton3.Children.Add(lbtnJspeciaux);
            lStkButton3.Children.Add(lbtnPSpeciales);

            // The order of these calls sets the order of the groups on screen, from top to bottom.
            lStkMainLayout.Children.Add(lStkButton1);
            lStkMainLayout.Children.Add(lStkButton2);
            lStkMainLayout.Children.Add(lStkButton3);
            Content = lStkMainLayout;
            // The page's own Navigation is passed in so the commands can push the sub-pages.
            BindingContext = new GestionGlobalePlagesHorairesVwMdl(Navigation);
        }
        #endregion constructeur

        #region OnBackButtonPressed
        /// <summary>
        /// Returning true tells Xamarin.Forms the press is handled, so the default pop does not
        /// also run after retourAccueil.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Model.ObjetModifie.MyAppNavigationPage.retourAccueil();
            return true;
        }
        #endregion OnBackButtonPressed
    }
}
