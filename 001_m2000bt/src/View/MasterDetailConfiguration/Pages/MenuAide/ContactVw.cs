/*
 * Builds a contact page with a timetable block on top and four full-width buttons for e-mail,
 * call, map and web site. Each button is bound to a command on a ContactVwMdl created at the start
 * of the constructor. The timetable is a nested grid of centred labels: a blank spacer row, a
 * heading row, and two rows that each pair a day label with two time ranges. The view model
 * becomes the BindingContext only after all bindings are declared, and the hardware back button
 * calls Model.ObjetModifie.MyAppNavigationPage.retourAccueil instead of popping the page.
 */
using Xamarin.Forms;
using m2000bt.UILib.Control;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuAide;
using m2000bt.Model;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuAide
{
    public class ContactVw : ContentPage
    {

        public ContactVw()
        {
            Title = "Contact";
            var vmContactVw = new ContactVwMdl();
            Grid gMainGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                RowSpacing = 2
            };

            // Row heights: 160 for the timetable, 50 left empty as a gap, then 70 for each button
            // in rows 2 to 5.
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = 160 });
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = 50 });
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = 70 });
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = 70 });
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = 70 });
            gMainGrid.RowDefinitions.Add(new RowDefinition { Height = 70 });
            gMainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Entête ligne 0
            Grid gTableau = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(10, 20, 10, 5)
            };

            // Heights of 5, 45, 55 and 55 match the spacer, heading and two day rows added below,
            // in that order.
            gTableau.RowDefinitions.Add(new RowDefinition { Height = 5 });
            gTableau.RowDefinitions.Add(new RowDefinition { Height = 45 });
            gTableau.RowDefinitions.Add(new RowDefinition { Height = 55 });
                gTableau.RowDefinitions.Add(new RowDefinition { Height = 55 });
               



            // Columns split 2 : 3 : 3, so the day label takes 25% of the table width and each time
            // range 37.5%.
            gTableau.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            gTableau.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            gTableau.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            // A single space keeps a label in the 5-unit spacer row. Children.Add(view, left,
            // right, top, bottom) gives a column span of right minus left, here 4, so this label
            // and the heading stretch across the table instead of sitting in the day column.
            gTableau.Children.Add(new MyLabelAlignCenter { Text = " " }, 0, 4, 0, 1);

            gTableau.Children.Add(new MyLabelAlignCenter { Text = FicLangue.S_Question52 }, 0, 4, 1, 2);

            // Each timetable row is three labels: the day text in column 0, then two time ranges
            // in columns 1 and 2, all spanning one row (top 2, bottom 3 here; top 3, bottom 4 for
            // the next row).
            gTableau.Children.Add(new MyLabelAlignCenter { Text = FicLangue.S_Question66}, 0, 1, 2, 3);
            gTableau.Children.Add(new MyLabelAlignCenter { Text = "09h00 12h20"}, 1, 2, 2, 3);
            gTableau.Children.Add(new MyLabelAlignCenter { Text = "13h40 18h00" }, 2, 3, 2, 3);


            // jourSemaine is indexed directly with 5, so the array must hold at least six entries
            // or the constructor throws.
            gTableau.Children.Add(new MyLabelAlignCenter { Text = FicLangue.jourSemaine[5]}, 0, 1, 3, 4);
            gTableau.Children.Add(new MyLabelAlignCenter { Text = "09h00 12h20" }, 1, 2, 3, 4);
            gTableau.Children.Add(new MyLabelAlignCenter { Text = "13h40 16h00" }, 2, 3, 3, 4);

            gMainGrid.Children.Add(gTableau, 0, 1, 0, 1);

            // The spacing between icon and text is set per button: 15 for e-mail and map, 10 for
            // call and web site.
            Button btEmail = new Button
            {
                WidthRequest = App.ScreenWidth80percent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = "E-mail",
                Image = "ic_mail_white.png",
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#204474"),
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 15)
            };
            // EmailCommand, CallCommand, MapCommand and WebCommand must match property names on
            // ContactVwMdl exactly. They resolve only when vmContactVw is assigned at the end.
            btEmail.SetBinding(Button.CommandProperty, "EmailCommand");
            gMainGrid.Children.Add(btEmail, 0, 1, 2, 3);

            Button btCall = new Button
            {
                WidthRequest = App.ScreenWidth80percent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = FicLangue.S_Question56,
                Image = "ic_tel_white",
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#204474"),
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 10)
            };
            btCall.SetBinding(Button.CommandProperty, "CallCommand");
            gMainGrid.Children.Add(btCall, 0, 1, 3, 4);

            Button btViewOnMap = new Button
            {
                WidthRequest = App.ScreenWidth80percent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Map",
                Image = "ic_map_white",
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#204474"),
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 15)
            };
            btViewOnMap.SetBinding(Button.CommandProperty, "MapCommand");
            gMainGrid.Children.Add(btViewOnMap, 0, 1, 4, 5);

            Button btWeb = new Button
            {
                WidthRequest = App.ScreenWidth80percent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Site Web",
                Image = "ic_web_white",
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#204474"),
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 10)
            };
            btWeb.SetBinding(Button.CommandProperty, "WebCommand");
            gMainGrid.Children.Add(btWeb, 0, 1, 5, 6);


            Content = gMainGrid;
            BindingContext = vmContactVw;
		}

        /// <summary>
        /// Same override as the help page: returning true consumes the back press, so the default
        /// pop does not run and retourAccueil is called instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            Model.ObjetModifie.MyAppNavigationPage.retourAccueil();
            return true;
        }
    }
}
