/*
 * Builds the login page for one central entirely in code and leaves all behaviour to
 * ConnexionCentraleVwMdl through bindings. The page stacks, top to bottom, a logo, a thin progress
 * bar, a form table with login, password and a show/hide switch, a connect button and a home
 * button. Entry texts, the table title, both button commands and the visibility of the bar and the
 * connect button come from view-model properties. The view model is created only after the
 * controls exist and becomes the BindingContext last, so every binding resolves against it in one
 * pass. Progress animation arrives separately, through MessagingCenter messages named
 * "progressbar".
 */
using System;
using System.Threading.Tasks;
using m2000bt.Model;
using m2000bt.Model.Data.ListeCentrale;
using m2000bt.Model.ObjetModifie;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.View.FormulaireCell;
using m2000bt.ViewModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace m2000bt.View
{
	public class ConnexionCentraleVw : ContentPage
	{
        
        /// <summary>
        /// The configCentrale item is not used by the view itself; it is passed straight to the
        /// view model.
        /// </summary>
        public ConnexionCentraleVw (MyCentralItem configCentrale)
		{
            {

                StackLayout layoutmain = new StackLayout { Spacing = 10 };
                StackLayout logoLayout = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(40, 70, 40, 50)
                };
                logoLayout.Children.Add(new Image
                {
                    Source = "logoZenvinixBleu.png",
                    Aspect = Aspect.AspectFit,
                });

                // This wrapper has a fixed height of 10, so the layout below does not jump when
                // the bound bar is shown or hidden.
                StackLayout progressLayout = new StackLayout
                {
                    HeightRequest = 10
                };

                ProgressBar progressBarLogin = new ProgressBar
                {
                    Progress = 0,

                };
                // The bar is shown only while the view model's IsProgressBarVisible is true. Its
                // value is never bound and moves only through the message subscription further
                // down.
                progressBarLogin.SetBinding(ProgressBar.IsVisibleProperty, "IsProgressBarVisible");
                progressLayout.Children.Add(progressBarLogin);

                // The fixed height of 175 is meant to fit the section header and three cells, so
                // the buttons stay right under the form and it does not need to scroll.
                TableView tableView = new TableView
                {
                    Intent = TableIntent.Form,
                    BackgroundColor = Color.FromHex("#F6F9FD"),
                    HeightRequest = 175,
                    VerticalOptions = LayoutOptions.Start
                };
                TableSection tableSection = new TableSection();
                // The section title is the central's name, taken from the view model once it
                // becomes the binding context.
                tableSection.SetBinding(TableSection.TitleProperty, "NomCentrale");

                var emailEntry = new Entry(); 
                var emailCell = new MyTabCell(emailEntry);


                emailEntry.FontSize = 15;
                emailEntry.TextColor=Color.FromHex("#204474");
                emailEntry.HorizontalTextAlignment = TextAlignment.Start;
                // The binding is set on the cell's EntreeFormulaire. It is the same Entry passed
                // to the constructor, so the styling set above on emailEntry applies to the bound
                // control.
                emailCell.EntreeFormulaire.SetBinding(Entry.TextProperty, "LoginValue");
                emailCell.SetValue(MyTabCell.TitleTextProperty, FicLangue.LoginString);
                tableSection.Add(emailCell);

                var passwordEntry = new Entry();
                 var passwordCell = new MyTabCell(passwordEntry);

                passwordEntry.FontSize = 15;
                passwordEntry.TextColor = Color.FromHex("#204474");
                passwordEntry.HorizontalTextAlignment = TextAlignment.Start;
                // This true value only lasts until the binding context is set; after that the
                // binding on the next lines decides masking.
                passwordEntry.IsPassword = true;
                passwordCell.EntreeFormulaire.SetBinding(Entry.TextProperty, "MotPasseValue");
                // Both the password masking here and the switch below use HideMotdePasseFlag, so
                // the text is hidden or shown according to that one view-model property.
                passwordCell.EntreeFormulaire.SetBinding(Entry.IsPasswordProperty, "HideMotdePasseFlag");
                passwordCell.SetValue(MyTabCell.TitleTextProperty, FicLangue.MotPasseString);

                
                // On starts at false, but the binding on the next line replaces it with the view
                // model's HideMotdePasseFlag once the context is set.
                var pass = new SwitchCell { Text = FicLangue.S_Question58, On = false };
                pass.SetBinding(SwitchCell.OnProperty, "HideMotdePasseFlag");
               
              
                // The cells are added in this order: password, then the switch, which ends up
                // under it.
                tableSection.Add(passwordCell);
                tableSection.Add(pass);

                MyButtonBlue connectCentraleButton = new MyButtonBlue
                {

                    Image = "ic_connect_white_up.png",
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = App.ScreenWidth80percent,
                    Text = FicLangue.ConnexionString,
                    BackgroundColor = Color.FromHex("#204474"),
                    TextColor = Color.White
                };
                // The first path is the image for the normal state and the second for the pressed
                // state.
                connectCentraleButton.setPathsImage("ic_connect_white_up.png", "ic_connect_white_down.png");
                connectCentraleButton.SetBinding(Xamarin.Forms.Button.CommandProperty, "ConnexionCommand");
                // The connect button's visibility, not just its enabled state, follows
                // IsConnexionButtonEnabled, so it disappears while that property is false.
                connectCentraleButton.SetBinding(IsVisibleProperty, "IsConnexionButtonEnabled");


                MyButtonBlue deconnectCentraleButton = new MyButtonBlue
                {

                    Image = "ic_home_48.png",
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = App.ScreenWidth80percent,
                    Text = FicLangue.AccueilTitre,
                    BackgroundColor = Color.FromHex("#204474"),
                    TextColor = Color.White
                };
                // The same image is given for both states, so this button shows no visual change
                // when pressed.
                deconnectCentraleButton.setPathsImage("ic_home_48.png", "ic_home_48.png");
                deconnectCentraleButton.SetBinding(Xamarin.Forms.Button.CommandProperty, "DeConnexionCommand");
                

                TableRoot tableRoot = new TableRoot();
                tableRoot.Add(tableSection);
                tableView.Root = tableRoot;


                // The order of these calls sets the vertical order on screen: logo, progress bar,
                // form, connect, home.
                layoutmain.Children.Add(logoLayout);
                layoutmain.Children.Add(progressLayout);
                layoutmain.Children.Add(tableView);
                layoutmain.Children.Add(connectCentraleButton);
                layoutmain.Children.Add(deconnectCentraleButton);

                this.Content = layoutmain;
                // The view model gets this page's Navigation so its commands can push or pop pages
                // from here.
                ConnexionCentraleVwMdl _viewModel = new ConnexionCentraleVwMdl(this.Navigation, configCentrale);

                string os = Device.RuntimePlatform;
                switch (os)
                {
                    case Device.Android:
                        break;
                    case Device.iOS:
                        break;
                };

                // Any ProgressValue message named "progressbar" animates the bar linearly from its
                // current value to arg._value over arg._tempo milliseconds. For example, a value
                // of 0.5 with a tempo of 300 fills half the bar in 0.3 s.
                MessagingCenter.Subscribe<ProgressValue>(this, "progressbar", async (arg) =>
                {
                    await progressBarLogin.ProgressTo(arg._value, arg._tempo, Easing.Linear);
                });

                // This is set last, after the controls and the subscription, so all the bindings
                // declared above pick up the view model together.
                this.BindingContext = _viewModel;

            }
            
		}

    }
}
