/*
 * Builds the central users menu page: buttons for adding a user, searching by id, searching by
 * name and a conditionally shown mixed-state action, plus a progress bar and a count label. Each
 * command, visibility flag and label text is bound by name to a GestionBddCentralUsersVwMdl, which
 * becomes the BindingContext and receives this page's Navigation. Progress animations arrive
 * through MessagingCenter under "progressbar". The page derives from ContentPage, not
 * BasePageFooter, and the back button sends the user to the home screen through
 * MyAppNavigationPage.retourAccueil instead of popping the page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using m2000bt.Model.ObjetModifie;
using m2000bt.Model;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.View._Base;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    public class GestionBddCentralUsersVw : ContentPage
    {
        public GestionBddCentralUsersVw()
        {
            Title = FicLangue.ConfigUtilisateursTitre;

            var main = new StackLayout()
            {
                Padding = new Thickness(0, 20, 0, 0),
                BackgroundColor = Color.FromHex("#204474"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 50
            };

            var layout = new StackLayout();

            var addBtn = new MyButtonGray()
            {
                Image = "ic_adduser_blue_up",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.AjoutUserString
            };
            addBtn.setPathsImage("ic_adduser_blue_up", "ic_adduser_blue_down");
            addBtn.SetBinding(Button.CommandProperty, "AddUserCommand");

            var searchBtn = new MyButtonGray()
            {
                Image = "ic_search_blue_up",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.S_ButtonSearchUserById
            };
            searchBtn.setPathsImage("ic_search_blue_up", "ic_search_blue_down");
            searchBtn.SetBinding(Button.CommandProperty, "SearchUserCommandById");

            var searchByNameBtn = new MyButtonGray()
            {
                Image = "ic_search_blue_up",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.S_ButtonSearchUserByName
            };
            searchByNameBtn.setPathsImage("ic_search_blue_up", "ic_search_blue_down");
            searchByNameBtn.SetBinding(Button.CommandProperty, "SearchUserCommandByName");

            // This button reuses the add-user icons but runs AntiBypassUserCommand, and it is
            // shown only while ButEtatMixteVisible is true.
            var etatMixteBtn = new MyButtonGray()
            {
                Image = "ic_adduser_blue_up",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.S_Question68
            };
            etatMixteBtn.setPathsImage("ic_adduser_blue_up", "ic_adduser_blue_down");
            etatMixteBtn.SetBinding(Button.CommandProperty, "AntiBypassUserCommand");
            etatMixteBtn.SetBinding(IsVisibleProperty, "ButEtatMixteVisible");

            var progress = new StackLayout() { HeightRequest = 20 };
            var progressbar = new ProgressBar()
            {
                Progress = 0.5,
            };
            progressbar.SetBinding(IsVisibleProperty, "IsProgressBarVisible");

            var progressLabel = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                Text = "Teste"
            };
            progressLabel.SetBinding(Label.TextProperty, "CountValue");

            progress.Children.Add(progressbar);

            layout.Children.Add(addBtn);
            layout.Children.Add(searchBtn);
            layout.Children.Add(searchByNameBtn);
            layout.Children.Add(progress);
            // Added after the progress row, so the mixed-state button sits below the bar.
            layout.Children.Add(etatMixteBtn);

            // This empty layout sits between the button block and the label; with Spacing 50 it
            // contributes two gaps, placing the label about 100 below the buttons instead of 50.
            var stack = new StackLayout();

            main.Children.Add(layout);
            main.Children.Add(stack);
            main.Children.Add(progressLabel);

            Content = main;
            // Each ProgressValue message animates the bar to arg._value over arg._tempo
            // milliseconds with linear easing, so 1.0 over 500 fills it in half a second.
            Xamarin.Forms.MessagingCenter.Subscribe<ProgressValue>(this, "progressbar", async (arg) =>
            {
                await Task.Run(() => { progressbar.ProgressTo(arg._value, arg._tempo, Easing.Linear); });
            });

            // No field keeps the view model; it is reachable only through BindingContext.
            BindingContext = new GestionBddCentralUsersVwMdl(Navigation);
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms that the back press is handled, so the default
        /// navigation pop does not run and only retourAccueil takes effect.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            MyAppNavigationPage.retourAccueil();
            return true;
        }

    }
}
