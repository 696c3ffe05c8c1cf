/*
 * Builds a page with two save/load button pairs, one for users and one for the "plage horaire"
 * data, plus a progress bar, a count label and a restore-file list, all bound by property name to
 * a GererBddVwMdl. Commands, list content, visibility and label text come from view-model
 * properties named in strings, so those names must match that class exactly. Unlike
 * GererBddListVw, no ItemSelected handler is attached to the list here. Progress animations arrive
 * through MessagingCenter under "progressbar", and CleanupPage removes that subscription and calls
 * the view model's CleanUp.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using m2000bt.Model.ObjetModifie;
using m2000bt.Model;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.View._Base;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    public class GererBddVw : BasePageFooter
    {
        /// <summary>
        /// Assigned at the end of the constructor and used by CleanupPage.
        /// </summary>
        public GererBddVwMdl _viewmodel;
        public ListView listviewfichier;

        public GererBddVw()
        {
            Title = FicLangue.BddCentralString;

            var main = new StackLayout()
            {
                Padding = new Thickness(0, 20, 0, 0),
                BackgroundColor = Color.FromHex("#204474"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 50
            };


            var res = new StackLayout();

            var saveUsersBtn = new MyButtonGray()
            {
                Image = "ic_save_blue_up",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.S_SauvegarderLaBdd + " " + FicLangue.TabSecUsersTitre
            };
            saveUsersBtn.setPathsImage("ic_save_blue_up", "ic_save_blue_down");
            saveUsersBtn.SetBinding(Button.CommandProperty, "SaveBddCommand");

            var loadUsersBtn = new MyButtonGray()
            {
                Image = "ic_load_blue_up",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.S_ChargerLaBdd + " " + FicLangue.TabSecUsersTitre
            };
            loadUsersBtn.setPathsImage("ic_load_blue_up", "ic_load_blue_down");
            // The load button runs GererBddUserListCommand, not a command named for loading, so
            // that is the property the view model must expose.
            loadUsersBtn.SetBinding(Button.CommandProperty, "GererBddUserListCommand");

            // The row requests a height of 20 even while the bar is hidden, keeping the layout
            // below steady.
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

            res.Children.Add(saveUsersBtn);
            res.Children.Add(loadUsersBtn);
            res.Children.Add(progress);

            //plage horaire

            var saveTLayout = new StackLayout();

            var saveBtn = new MyButtonGray()
            {
                Image = "ic_save_blue_up",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.S_SauvegarderLaBdd + " " + FicLangue.S_ModeAffichagePlageHoraireString[0]
            };
            saveBtn.setPathsImage("ic_save_blue_up", "ic_save_blue_down");
            // The time-range pair uses SaveBddCommandT and GererBddTotListCommand, kept separate
            // from the user pair's commands.
            saveBtn.SetBinding(Button.CommandProperty, "SaveBddCommandT");

            var loadBtn = new MyButtonGray()
            {
                Image = "ic_load_blue_up",
                BackgroundColor = Color.DarkGray,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent,
                Text = FicLangue.S_ChargerLaBdd + " " + FicLangue.S_ModeAffichagePlageHoraireString[0]
            };
            loadBtn.setPathsImage("ic_load_blue_up", "ic_load_blue_down");
            loadBtn.SetBinding(Button.CommandProperty, "GererBddTotListCommand");


            saveTLayout.Children.Add(saveBtn);

            saveTLayout.Children.Add(loadBtn);


            listviewfichier = new ListView()
            {
                SeparatorColor = Color.FromHex("#813100"),
                BackgroundColor = Color.FromHex("#F6F9FD"),
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false,        //bloque le pool pour rafraichir
                IsGroupingEnabled = false,
            };
            // These property names lack the "2" suffix used in GererBddListVw, so each page reads
            // its own list and visibility flag.
            listviewfichier.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ListFichierRestore");
            listviewfichier.SetBinding(IsVisibleProperty, "isListFichierRestoreVisible");

            // The order of children sets the vertical order: user buttons and progress row,
            // time-range buttons, count label, then list, each separated by the Spacing of 50.
            main.Children.Add(res);
            main.Children.Add(saveTLayout);
            main.Children.Add(progressLabel);
            main.Children.Add(listviewfichier);

            Content = main;
            // Each ProgressValue message animates the bar to arg._value over arg._tempo
            // milliseconds with linear easing; for example, 1.0 over 500 fills the bar in half a
            // second.
            Xamarin.Forms.MessagingCenter.Subscribe<ProgressValue>(this, "progressbar", async (arg) =>
            {
                await Task.Run(() => { progressbar.ProgressTo(arg._value, arg._tempo, Easing.Linear); });
            });


            _viewmodel = new GererBddVwMdl(Navigation);
            BindingContext = _viewmodel;
        }

        public override void CleanupPage()
        {
            // Must use the same sender type and message name as the constructor so the handler is
            // actually removed.
            Xamarin.Forms.MessagingCenter.Unsubscribe<ProgressValue>(this, "progressbar");
            _viewmodel.CleanUp();
        }
    }
}
