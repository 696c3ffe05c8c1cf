/*
 * Builds a page where the user picks a date on a calendar, sets a permanent switch, and then
 * confirms or cancels with two footer buttons. The calendar's selected date, the switch and both
 * buttons are bound to properties and commands of a CalendrierJoursVwMdl. That view model is
 * created last, from the page's Navigation and the type string passed to the constructor. Body
 * content goes through setContentChildren and the buttons through setFooterChildren, both
 * inherited from BasePageFooter.
 */
using System;
using XamForms.Controls;
using Xamarin.Forms;
using m2000bt.Model;
using m2000bt.UILib.Control;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.View._Base;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires
{
    public class CalendrierJoursVw : BasePageFooter
    {
        public CalendrierJoursVw(string type)
        {
            Content = Content;


            StackLayout layout = new StackLayout
            {
                BackgroundColor = Color.White
            };


            // Weeks start on Monday, the calendar opens on the current date, and its month-year
            // title view is disabled.
            Calendar monCalendrier = new Calendar
            {
                SelectedBackgroundColor = Color.Green,
                SelectedBorderColor = Color.DarkGreen,
                SelectedBorderWidth = 1,

                WeekdaysBackgroundColor = Color.FromHex("#204474"),
                WeekdaysTextColor = Color.White,
                WeekdaysFontSize = 20,

                TitleLabelTextColor = Color.White,

                TitleLeftArrowTextColor = Color.White,
                TitleLeftArrowBackgroundColor = Color.FromHex("#204474"),

                TitleRightArrowTextColor = Color.White,
                TitleRightArrowBackgroundColor = Color.FromHex("#204474"),

                DatesBackgroundColorOutsideMonth = Color.LightGray,
                DatesBackgroundColor = Color.White,

                EnableTitleMonthYearView = false,
                BackgroundColor = Color.White,
                StartDay = DayOfWeek.Monday,
                StartDate = System.DateTime.Now,



                BorderColor = Color.DimGray,
                BorderWidth = 1

            };


            // The month navigation strip gets the same dark blue as the arrows and the weekday
            // header, and a 50-unit height.
            monCalendrier.MonthNavigationLayout.BackgroundColor = Color.FromHex("#204474");
            monCalendrier.MonthNavigationLayout.HeightRequest = 50;
            // The selected date is bound to DateJour on the view model that is assigned at the end
            // of the constructor.
            monCalendrier.SetBinding(Calendar.SelectedDateProperty, "DateJour");


            Grid myGridPermanent = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#204474"),
                RowSpacing = 2,
                ColumnSpacing = 5,
                Padding = new Thickness(5, 10, 5, 15) // (Left, Top, Right, Bottom)
            };
            // A single 60-unit row split 6:4 puts the caption in the left 60% and the switch in
            // the right 40%, less the 5-unit column spacing and the padding.
            myGridPermanent.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) });
            myGridPermanent.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            myGridPermanent.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });

            Switch permanentSwitch = new Switch
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };
            // The switch state is tied to the view model's IsPermanent property.
            permanentSwitch.SetBinding(Switch.IsToggledProperty, "IsPermanent");

            Label nameTime = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                Text = FicLangue.S_Permanent,
                TextColor = Color.WhiteSmoke

            };

            myGridPermanent.Children.Add(nameTime, 0, 1, 0, 1);
            myGridPermanent.Children.Add(permanentSwitch, 1, 2, 0, 1);

            //-------------------------------------------------------------
            layout.Children.Add(monCalendrier);
            layout.Children.Add(myGridPermanent);

            // The calendar and the switch row are passed to the base page as its body content, in
            // that order.
            setContentChildren(layout);

            //-------------------------------------------------------------
            Grid myGridBoutonDirection = new Grid
            {
                Padding = new Thickness(5, 10, 5, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };


            myGridBoutonDirection.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            myGridBoutonDirection.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });


            MyButtonGray bAjoutJourCmd;
            MyButtonGray bCancelCmd;


            // The confirm caption is a fixed string, unlike the cancel caption, which comes from
            // FicLangue. Its icon sits to the right of the text with no spacing.
            bAjoutJourCmd = new MyButtonGray()
            {
                Image = "ic_valid_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = "Ajouter",
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
            };
            // setPathsImage receives the up and down image names without an extension, while Image
            // above carries the up image with its .png extension.
            bAjoutJourCmd.setPathsImage(pathImageUp: "ic_valid_blue_up", pathImageDown: "ic_valid_blue_down");
            bAjoutJourCmd.SetBinding(Button.CommandProperty, "AjoutJourCommand");


            bCancelCmd = new MyButtonGray()
            {
                Image = "ic_cancel_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = FicLangue.S_Annuler
            };
            bCancelCmd.setPathsImage(pathImageUp: "ic_cancel_blue_up", pathImageDown: "ic_cancel_blue_down");
            bCancelCmd.SetBinding(Button.CommandProperty, "CancelCommand");

            // The confirm button goes in the right column and cancel in the left, the reverse of
            // the order in which they were created.
            myGridBoutonDirection.Children.Add(bAjoutJourCmd, 1, 2, 0, 1);
            myGridBoutonDirection.Children.Add(bCancelCmd, 0, 1, 0, 1);

            // The button grid is handed to the base page's footer together with the value 80.
            setFooterChildren(myGridBoutonDirection, 80);

            // Assigning the view model here resolves every binding set above: DateJour,
            // IsPermanent, AjoutJourCommand and CancelCommand. The type string is only forwarded
            // to it, along with the page's Navigation.
            BindingContext = new CalendrierJoursVwMdl(Navigation, type);
        }

    }
}
