/*
 * Builds a page with a cancel button, a progress bar, a spinner, a count label and a file list,
 * all driven by bindings to a GererBddListVwMdl. Commands, visibility, label text and list content
 * come from view-model properties named in strings, so renaming one there silently breaks the
 * matching binding here. The view model is created last, receives the list's ItemSelected events
 * and becomes the BindingContext. Progress animations arrive through MessagingCenter under
 * "progressbar", and CleanupPage removes that subscription before letting the view model clean up.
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
    public class GererBddListVw : BasePageFooter
    {
        /// <summary>
        /// Assigned at the end of the constructor; CleanupPage checks it for null before calling
        /// CleanUp.
        /// </summary>
        public GererBddListVwMdl _viewmodel;
        public ListView listviewfichier;

        public GererBddListVw()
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

            var cancel = new MyButtonGray()
            {
                Image = "ic_cancel_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = FicLangue.S_Annuler,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = App.ScreenWidth80percent
            };

            cancel.setPathsImage("ic_cancel_blue_up", "ic_cancel_blue_down");
            cancel.SetBinding(Button.CommandProperty, "CancelCommand");
            cancel.SetBinding(IsVisibleProperty, "isButtonCancelVisible");

            // The row requests a height of 20 even while the bar inside is hidden by its binding,
            // so the layout below does not shift.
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
            // The bound CountValue replaces the "Teste" text once the view model is the
            // BindingContext.
            progressLabel.SetBinding(Label.TextProperty, "CountValue");

            var spinner = new ActivityIndicator()
            {
                IsEnabled = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Color = Color.Red,
                Scale = 1.0,
                IsRunning = true,
            };
            spinner.SetBinding(IsVisibleProperty, "IsWaitVisible");

            progress.Children.Add(progressbar);

            res.Children.Add(cancel);
            res.Children.Add(progress);
            res.Children.Add(spinner);


            listviewfichier = new ListView()
            {
                SeparatorColor = Color.FromHex("#813100"),
                BackgroundColor = Color.FromHex("#F6F9FD"),
                HasUnevenRows = true,
                IsPullToRefreshEnabled = false,        //bloque le pool pour rafraichir
                IsGroupingEnabled = false,
            };
            listviewfichier.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "ListFichierRestore2");
            listviewfichier.SetBinding(IsVisibleProperty, "isListFichierRestoreVisible2");


            main.Children.Add(res);
            main.Children.Add(progressLabel);
            main.Children.Add(listviewfichier);

            Content = main;
            // Each ProgressValue message animates the bar to arg._value over arg._tempo
            // milliseconds with linear easing; a value of 1.0 with a tempo of 500 fills the bar
            // from its current level in half a second.
            Xamarin.Forms.MessagingCenter.Subscribe<ProgressValue>(this, "progressbar", async (arg) =>
            {
                await Task.Run(() => { progressbar.ProgressTo(arg._value, arg._tempo, Easing.Linear); });
            });


            _viewmodel = new GererBddListVwMdl(Navigation);
            // The handler is attached before BindingContext is set, so selections reach
            // Handle_selectedItem as soon as the list is filled.
            listviewfichier.ItemSelected += _viewmodel.Handle_selectedItem;
            BindingContext = _viewmodel;
        }

        public override void CleanupPage()
        {
            // Uses the same sender type and message name as the constructor's Subscribe; any other
            // pair would leave the progress handler attached to this page.
            Xamarin.Forms.MessagingCenter.Unsubscribe<ProgressValue>(this, "progressbar");
            if (_viewmodel != null)
            {
                _viewmodel.CleanUp();
            }
        }
    }
}
