/*
 * Builds a page of centered gray buttons for language choices plus a vibration button, stacked on
 * a dark blue background, with each button bound to a command on a LanguesVwMdl. The vibration
 * button also takes its text and background color from that view model. The hardware back button
 * is redirected to a home-return call instead of popping the page.
 */
using Plugin.BLE.Abstractions.Contracts;
using Xamarin.Forms;
using m2000bt.Model;
using m2000bt.UILib.Control;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.View._Base;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale
{
    public class LanguesVw : ContentPage
    {
        /// <summary>
        /// _layout is the page content, and _layButLangues is the inner stack that holds the
        /// buttons.
        /// </summary>
        private StackLayout _layout;

        private StackLayout _layButLangues;

        private MyButtonGray _bCmdLang1;
        private MyButtonGray _bCmdLang2;
        private MyButtonGray _bCmdLang3;
        private MyButtonGray _bCmdLang4;
        private MyButtonGray _bCmdVib;

        private SwitchCell _setFeedBackVibrationSwitch;


        public LanguesVw()
        {
            this.Title = FicLangue.ExitString;

            // The spacing of 50 applies only between children of _layout, which holds just the
            // button stack.
            _layout = new StackLayout
            {
                Padding = new Thickness(0, 20, 0, 0),
                BackgroundColor = Color.FromHex("#204474"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 50
            };


            _layButLangues = new StackLayout();




            // Each language button is centered, App.ScreenWidth80percent wide, and takes its
            // caption from FicLangue.LanguesOpt at a fixed index. Indices 0 to 3 are read, so that
            // array needs at least four entries or this constructor fails.
            _bCmdLang1 = new MyButtonGray
            {
                Image = "ic_drapeau_fra.png",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                Text = FicLangue.LanguesOpt[0],
                WidthRequest = App.ScreenWidth80percent,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 0)
            };
            // The same image name is passed for both the up and the down state.
            _bCmdLang1.setPathsImage(pathImageUp: "ic_drapeau_fra", pathImageDown: "ic_drapeau_fra");
            _bCmdLang1.SetBinding(Button.CommandProperty, "ActiveLangue1Command");


            // The gap between flag and text differs per button: 0 for the first, 10 here and 13
            // for the third.
            _bCmdLang2 = new MyButtonGray
            {
                Image = "ic_drapeau_ru.png",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                Text = FicLangue.LanguesOpt[1],
                WidthRequest = App.ScreenWidth80percent,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 10)
            };
            _bCmdLang2.setPathsImage(pathImageUp: "ic_drapeau_ru", pathImageDown: "ic_drapeau_ru");
            _bCmdLang2.SetBinding(Button.CommandProperty, "ActiveLangue2Command");


            _bCmdLang3 = new MyButtonGray
            {
                Image = "ic_drapeau_ita.png",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                Text = FicLangue.LanguesOpt[2],
                WidthRequest = App.ScreenWidth80percent,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 13)
            };
            _bCmdLang3.setPathsImage(pathImageUp: "ic_drapeau_ita", pathImageDown: "ic_drapeau_ita");
            _bCmdLang3.SetBinding(Button.CommandProperty, "ActiveLangue3Command");


            _bCmdLang4 = new MyButtonGray
            {
                Image = "ic_emission_blue_up.png",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                Text = FicLangue.LanguesOpt[3],
                WidthRequest = App.ScreenWidth80percent
            };
            _bCmdLang4.setPathsImage(pathImageUp: "ic_emission_blue_up", pathImageDown: "ic_emission_blue_down");
            _bCmdLang4.SetBinding(Button.CommandProperty, "ActiveLangue4Command");

            //-------------------------------------------------------------            

            _bCmdVib = new MyButtonGray
            {
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                Text = "VIBRATION",
                WidthRequest = App.ScreenWidth80percent
            };
            // The Text and BackgroundColor literals above give way to the bound textFlagVibration
            // and colorFlagVibration values once the binding context is set, so the button's
            // caption and color follow the view model.
            _bCmdVib.SetBinding(Button.CommandProperty, "setFlagVibration");
            _bCmdVib.SetBinding(Button.TextProperty, "textFlagVibration");
            _bCmdVib.SetBinding(VisualElement.BackgroundColorProperty, "colorFlagVibration");
            //-------------------------------------------------------------



            _layButLangues.Children.Add(_bCmdLang1);
            _layButLangues.Children.Add(_bCmdLang2);
            _layButLangues.Children.Add(_bCmdLang3);
            // The vibration button is added last, below the language buttons.
            _layButLangues.Children.Add(_bCmdVib);

            _layout.Children.Add(_layButLangues);

            Content = _layout;

            var myModele = new LanguesVwMdl();
            // The view model's SwitchAffichageRelais event is wired to this page's handler before
            // the model becomes the binding context, and every binding above then resolves against
            // it.
            myModele.SwitchAffichageRelais += SwitchAffichageRelais;
            this.BindingContext = myModele;


        }

        public void SwitchAffichageRelais(object sender, System.EventArgs ev)
        {
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms the back press is handled, so the default pop does
        /// not run and navigation is left to retourAccueil on the shared navigation page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            m2000bt.Model.ObjetModifie.MyAppNavigationPage.retourAccueil();
            return true;
        }
    }
}
