/*
 * Builds a help page of four full-width buttons stacked in fixed-height rows, each bound by name
 * to a command on an AideVwMdl that the constructor creates. The view holds no logic of its own.
 * The first two buttons carry a PDF icon and use OpenNoticeAppCommand and OpenHardwareAppCommand,
 * the third uses OpenNoticeVersion and the last uses ExitCommand. The hardware back button does
 * not pop the page; it calls Model.ObjetModifie.MyAppNavigationPage.retourAccueil instead.
 */
using Xamarin.Forms;

using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuAide;
using m2000bt.Model;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuAide
{
    public class AideVw : ContentPage
    {
        public AideVw()
        {
            Title = "Aide";

            // définition des éléments contenus dans la page.
            Grid gMainGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                RowSpacing = 2
            };

            // Five rows of 70 units are defined, but the buttons occupy only rows 1 to 4, so row 0
            // stays empty and acts as a top margin. Adding a button means adding a row and
            // shifting the top and bottom indexes passed to Children.Add.
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = 70 });
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = 70 });
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = 70 });
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = 70 });
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = 70 });
            gMainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // The width, colours and the icon-left layout with zero spacing are repeated in each
            // of the four button initializers, so a style change has to be made in all of them.
            Button btOpenPdfNotice = new Button
            {
                WidthRequest = App.ScreenWidth80percent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = FicLangue.S_Question75,
                Image = "ic_pdf_rouge.png",
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#204474"),
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 0)
            };

            // The command property must exist on AideVwMdl under exactly this name; a binding to a
            // missing path does not throw, and the button is simply left without an action.
            btOpenPdfNotice.SetBinding(Button.CommandProperty, "OpenNoticeAppCommand");
            gMainGrid.Children.Add(btOpenPdfNotice, 0, 1, 1, 2);


            Button btOpenPdfNoticeMaterial = new Button
            {
                WidthRequest = App.ScreenWidth80percent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = FicLangue.S_Question74,
                Image = "ic_pdf_rouge.png",
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#204474"),
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 0)
            };

            btOpenPdfNoticeMaterial.SetBinding(Button.CommandProperty, "OpenHardwareAppCommand");
            gMainGrid.Children.Add(btOpenPdfNoticeMaterial, 0, 1, 2, 3);

            //BtQuestionReponse
            Button btQuestionReponse = new Button
            {
                WidthRequest = App.ScreenWidth80percent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = FicLangue.S_Question73,
                Image = "ic_help.png",
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#204474"),
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 0)
            };

            btQuestionReponse.SetBinding(Button.CommandProperty, "OpenNoticeVersion");
            gMainGrid.Children.Add(btQuestionReponse, 0, 1, 3, 4);

            //BtQuit
            Button btQuit = new Button
            {
                WidthRequest = App.ScreenWidth80percent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = FicLangue.S_Question85,
                Image = "ic_disconnect.png",
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#204474"),
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 0)
            };

            btQuit.SetBinding(Button.CommandProperty, "ExitCommand");
            gMainGrid.Children.Add(btQuit, 0, 1, 4, 5);

            Content = gMainGrid;
            BindingContext = new AideVwMdl();
        }
        /// <summary>
        /// Returning true tells Xamarin.Forms that the back press has been handled, so the default
        /// pop is skipped and retourAccueil runs instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Model.ObjetModifie.MyAppNavigationPage.retourAccueil();
            return true;
        }
    }
}
