/*
 * Builds a relay control page in code: a blue stack layout holding a four-column grid of buttons
 * whose commands and images are bound to a CommandesVwMdl view model. The constructor only creates
 * and binds the buttons. The grid stays empty until the view model raises SwitchAffichageRelais
 * with a configuration object; the grid is then cleared and refilled according to the unit's mode.
 * Pressing the first two command buttons also flashes their background briefly through a one-shot
 * timer. Page cleanup is passed on to the view model, and the hardware back button goes to the
 * home page instead.
 */
using System;

using Xamarin.Forms;
using m2000bt.Model.Constantes;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale;
using m2000bt.View._Base;
using m2000bt.Model;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale
{
    /// <summary>
    /// Every button is created once in the constructor and reused each time the layout is rebuilt,
    /// so rebuilding never creates new buttons or bindings.
    /// </summary>
    public class CommandesVw : BasePageFooter
    {
        /// <summary>
        /// Outer container; it holds only the grid and becomes the page Content.
        /// </summary>
        private StackLayout _layout;
        /// <summary>
        /// Grid of 8 rows (two of 80 units, six of 60) and 4 equal star columns; each relay button
        /// spans two columns, so two relays sit side by side per row. Its children are set only by
        /// SwitchAffichageRelais.
        /// </summary>
        private Grid _layoutFooter;

        /// <summary>
        /// Command buttons, one per relay; each runs the view model's ActiveRelaiNCommand and shows
        /// the image bound from RelayNStatusColor.
        /// </summary>
        private Button _bCmdRelai1;
        private Button _bCmdRelai2;
        private Button _bCmdRelai3;
        private Button _bCmdRelai4;
        /// <summary>
        /// The VAL, BP, D0 and D1 groups below are display buttons with no command or click
        /// handler; only their image changes, through bindings to the view model's matching
        /// StatusColor properties.
        /// </summary>
        private Button _ValRelay1;
        private Button _ValRelay2;
        private Button _ValRelay3;
        private Button _ValRelay4;
        private Button _BPRelay1;
        private Button _BPRelay2;
        private Button _BPRelay3;
        private Button _BPRelay4;
        private Button _D0Relay1;
        private Button _D0Relay2;
        private Button _D0Relay3;
        private Button _D0Relay4;
        private Button _D1Relay1;
        private Button _D1Relay2;
        private Button _D1Relay3;
        private Button _D1Relay4;
        /// <summary>
        /// Full-width button labelled from FicLangue.S_Question99; it is placed in the second grid
        /// row and has no bindings.
        /// </summary>
        private Button etat_entree;

        /// <summary>
        /// Created at the end of the constructor; it serves as BindingContext and as the source of
        /// the SwitchAffichageRelais event, and CleanupPage forwards to it.
        /// </summary>
        private CommandesVwMdl _viewmodel;

        /// <summary>
        /// How long a pressed command button stays highlighted: 500 ms before the timer callback
        /// restores its color.
        /// </summary>
        TimeSpan DelayRefresh1 = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// colorDesactive and colorTexteNormal are both LightGray; colorActive (DarkGray) is used
        /// only as the pressed-state background.
        /// </summary>
        Color colorDesactive = Color.LightGray;
        Color colorTexteNormal = Color.LightGray;
        Color colorActive = Color.DarkGray;

        public CommandesVw()
        {
          // The title text comes from the FicLangue language strings, as do the command button
          // labels below.
          Title = FicLangue.CommandString;
          // Spacing only applies between children, and this layout ends up with a single child,
          // the grid.
          _layout = new StackLayout
          {
              Padding = new Thickness(0, 20, 0, 0),
              BackgroundColor = Color.FromHex("#204474"),
          VerticalOptions = LayoutOptions.FillAndExpand,
            Spacing = 50
          };

          //************************ Footer
          _layoutFooter = new Grid
          {
              VerticalOptions = LayoutOptions.FillAndExpand,
              HorizontalOptions = LayoutOptions.FillAndExpand,
              BackgroundColor = Color.FromHex("#204474"),
              RowSpacing = 2,
              ColumnSpacing = 5,
              Padding = new Thickness(5, 10,  5, 15),
              RowDefinitions =
              {
                  new RowDefinition {Height = new GridLength(80, GridUnitType.Absolute)},
                  new RowDefinition {Height = new GridLength(80, GridUnitType.Absolute)},
                  new RowDefinition {Height = new GridLength(60, GridUnitType.Absolute)},
                  new RowDefinition {Height = new GridLength(60, GridUnitType.Absolute)},
                  new RowDefinition {Height = new GridLength(60, GridUnitType.Absolute)},
                  new RowDefinition {Height = new GridLength(60, GridUnitType.Absolute)},
                  new RowDefinition {Height = new GridLength(60, GridUnitType.Absolute)},
                  new RowDefinition {Height = new GridLength(60, GridUnitType.Absolute)},
              },
              ColumnDefinitions =
              {
                  new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                  new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                  new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                  new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
              }
          };

          //Styles et bindings des relais
          _bCmdRelai1 = new Button
          {
              BackgroundColor = colorDesactive,
              VerticalOptions = LayoutOptions.FillAndExpand,
              HorizontalOptions = LayoutOptions.Center,
              Text = FicLangue.NomRelai[0],
                  WidthRequest = App.ScreenWidth80percent,
              };
          // The path is resolved against BindingContext, which is assigned only at the end of the
          // constructor; the binding stays inert until then and picks up the command once the
          // context is set.
          _bCmdRelai1.SetBinding(Button.CommandProperty, "ActiveRelai1Command");

          _bCmdRelai2 = new Button
          {
              BackgroundColor = colorDesactive,
              VerticalOptions = LayoutOptions.FillAndExpand,
              HorizontalOptions = LayoutOptions.Center,
              Text = FicLangue.NomRelai[1],
              WidthRequest = App.ScreenWidth80percent,
              };
          _bCmdRelai2.SetBinding(Button.CommandProperty, "ActiveRelai2Command");

         _bCmdRelai3 = new Button
          {
              BackgroundColor = colorDesactive,
              VerticalOptions = LayoutOptions.FillAndExpand,
              HorizontalOptions = LayoutOptions.Center,
              Text = FicLangue.NomRelai[2],
              WidthRequest = App.ScreenWidth80percent,
              };
          _bCmdRelai3.SetBinding(Button.CommandProperty, "ActiveRelai3Command");

         _bCmdRelai4 = new Button
          {
              BackgroundColor = colorDesactive,
              VerticalOptions = LayoutOptions.FillAndExpand,
              HorizontalOptions = LayoutOptions.Center,
                  Text = FicLangue.NomRelai[3],
                  WidthRequest = App.ScreenWidth80percent,
          };
          _bCmdRelai4.SetBinding(Button.CommandProperty, "ActiveRelai4Command");

        // Status buttons use the page's blue as their background, so only the bound image and the
        // LightGray text stand out. Unlike the command buttons, they set no VerticalOptions.
        _ValRelay1 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
            Text = "VAL1",
        };
        
        _ValRelay2 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
            Text = "VAL2",
        };

        _ValRelay3 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
            Text = "VAL1",
        };
        
        _ValRelay4 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
            Text = "VAL2",
        };

        _BPRelay1 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
                                Text = "BP1 ",
        };
        
        _BPRelay2 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
                                Text = "BP2 ",
        };

        _BPRelay3 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
                                Text = "BP1 ",
        };

        _BPRelay4 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
                                Text = "BP2 ",
        };

        _D0Relay1 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
                                Text = "D00 ",
        };
        
        _D0Relay2 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
                                Text = "D10 ",
        };

        _D0Relay3 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
                                Text = "D00 ",
        };

        _D0Relay4 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
                                Text = "D10 ",
        };

        _D1Relay1 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
                                Text = "D01 ",
        };
        
        _D1Relay2 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
                                Text = "D11 ",
        };

        _D1Relay3 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
                                Text = "D01 ",
        };

        _D1Relay4 = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
                                WidthRequest = App.ScreenWidth80percent,
                                Text = "D11 ",
        };

        etat_entree = new Button
        {
            BackgroundColor = Color.FromHex("#204474"),
            TextColor = colorTexteNormal,
            HorizontalOptions = LayoutOptions.Center,
            WidthRequest = App.ScreenWidth80percent,
            Text = FicLangue.S_Question99  
        };

        // These bindings set each button's Image from the view model. They are declared before
        // BindingContext exists and take effect together when it is assigned.
        _bCmdRelai1.SetBinding(Button.ImageProperty, "Relay1StatusColor");
        _bCmdRelai2.SetBinding(Button.ImageProperty, "Relay2StatusColor");
        _bCmdRelai3.SetBinding(Button.ImageProperty, "Relay3StatusColor");
        _bCmdRelai4.SetBinding(Button.ImageProperty, "Relay4StatusColor");
        _ValRelay1.SetBinding(Button.ImageProperty, "ValRelay1StatusColor");
        _ValRelay2.SetBinding(Button.ImageProperty, "ValRelay2StatusColor");
        _ValRelay3.SetBinding(Button.ImageProperty, "ValRelay3StatusColor");
        _ValRelay4.SetBinding(Button.ImageProperty, "ValRelay4StatusColor");
        _BPRelay1.SetBinding(Button.ImageProperty, "BPRelay1StatusColor");
        _BPRelay2.SetBinding(Button.ImageProperty, "BPRelay2StatusColor");
        _BPRelay3.SetBinding(Button.ImageProperty, "BPRelay3StatusColor");
        _BPRelay4.SetBinding(Button.ImageProperty, "BPRelay4StatusColor");
        _D0Relay1.SetBinding(Button.ImageProperty, "D0Relay1StatusColor");
        _D0Relay2.SetBinding(Button.ImageProperty, "D0Relay2StatusColor");
        _D0Relay3.SetBinding(Button.ImageProperty, "D0Relay3StatusColor");
        _D0Relay4.SetBinding(Button.ImageProperty, "D0Relay4StatusColor");
        _D1Relay1.SetBinding(Button.ImageProperty, "D1Relay1StatusColor");
        _D1Relay2.SetBinding(Button.ImageProperty, "D1Relay2StatusColor");
        _D1Relay3.SetBinding(Button.ImageProperty, "D1Relay3StatusColor");
        _D1Relay4.SetBinding(Button.ImageProperty, "D1Relay4StatusColor");

        //Ajout du footer
        _layout.Children.Add(_layoutFooter);
          // At this point the grid inside the layout is still empty, so the page shows only its
          // blue background.
          Content = _layout;

          //On ajoute le viewmodel
          _viewmodel = new CommandesVwMdl();
          // The handler is the only code that places buttons in the grid; without this
          // subscription no button would ever appear.
          _viewmodel.SwitchAffichageRelais += SwitchAffichageRelais;
          // Assigning BindingContext last makes every command and image binding declared above
          // resolve against this view model at once.
          BindingContext = _viewmodel;
        }

        /// <summary>
        /// Rebuilds the grid from a configuration passed as the event sender. Clearing first means
        /// a repeated event replaces the previous layout instead of adding a second copy of each
        /// button.
        /// </summary>
        public void SwitchAffichageRelais(object sender, EventArgs ev)
        {
            // The mode that decides the layout is read from this object's
            // _generale._modeCentrale.ModeEnum.
            m2000bt.Model.Data.ConfigurationCentrale.ConfM2000 confm2000 = sender as m2000bt.Model.Data.ConfigurationCentrale.ConfM2000;

            _layoutFooter.Children.Clear();
            // For MON_EDS or MASTER, relays 1 and 2 are shown. Grid.Children.Add takes left,
            // right, top and bottom with exclusive ends, so (0, 2, 0, 1) fills columns 0–1 of row
            // 0 and (2, 4, 0, 1) fills columns 2–3. Rows 2 to 5 hold VAL, BP, D0 and D1 in that
            // order, and rows 6 and 7 stay empty. Any other mode leaves the grid empty after the
            // Clear.
            if ((confm2000._generale._modeCentrale.ModeEnum == ConfCentrale_Cst.E_ModeM2000.MON_EDS) || (confm2000._generale._modeCentrale.ModeEnum == ConfCentrale_Cst.E_ModeM2000.MASTER))
            {
                _layoutFooter.Children.Add(_bCmdRelai1, 0, 2, 0, 1);
                _layoutFooter.Children.Add(_bCmdRelai2, 2, 4, 0, 1);
                   // etat_entree spans all four columns of row 1, between the command buttons and
                   // the status rows.
                   _layoutFooter.Children.Add(etat_entree, 0, 4, 1, 2);
                _layoutFooter.Children.Add(_ValRelay1, 0, 2, 2, 3);
                _layoutFooter.Children.Add(_ValRelay2, 2, 4, 2, 3);
                _layoutFooter.Children.Add(_BPRelay1, 0, 2, 3, 4);
                _layoutFooter.Children.Add(_BPRelay2, 2, 4, 3, 4);
                _layoutFooter.Children.Add(_D0Relay1, 0, 2, 4, 5);
                _layoutFooter.Children.Add(_D0Relay2, 2, 4, 4, 5);
                _layoutFooter.Children.Add(_D1Relay1, 0, 2, 5, 6);
                _layoutFooter.Children.Add(_D1Relay2, 2, 4, 5, 6);
                // Clicked fires alongside the bound Command, so each press both runs the view
                // model command and starts the local highlight.
                _bCmdRelai1.Clicked += _bCmdRelai1_Clicked;
                _bCmdRelai2.Clicked += _bCmdRelai2_Clicked;
            }
            else if (confm2000._generale._modeCentrale.ModeEnum == ConfCentrale_Cst.E_ModeM2000.MASTER)
            {
                _layoutFooter.Children.Add(_bCmdRelai1, 0, 2, 1, 2);
                _layoutFooter.Children.Add(_bCmdRelai2, 2, 4, 1, 2);
                _layoutFooter.Children.Add(_ValRelay1, 0, 2, 2, 3);
                _layoutFooter.Children.Add(_ValRelay2, 2, 4, 2, 3);
                _layoutFooter.Children.Add(_BPRelay1, 0, 2, 3, 4);
                _layoutFooter.Children.Add(_BPRelay2, 2, 4, 3, 4);
            }
        }

        /// <summary>
        /// Gives press feedback. The background turns colorActive, and the timer callback runs once
        /// after DelayRefresh1 to set it back to colorDesactive. Returning false stops
        /// Device.StartTimer from repeating; returning true would reset the color again every 500
        /// ms.
        /// </summary>
        private void _bCmdRelai2_Clicked(object sender, EventArgs e)
        {
            _bCmdRelai2.BackgroundColor = colorActive;
            Device.StartTimer(DelayRefresh1, () =>
            {
                _bCmdRelai2.BackgroundColor = colorDesactive;
                return false;
            });
        }

        /// <summary>
        /// Same one-shot 500 ms highlight as for relay 2, applied to the first command button.
        /// </summary>
        private void _bCmdRelai1_Clicked(object sender, EventArgs e)
        {
            _bCmdRelai1.BackgroundColor = colorActive;
            Device.StartTimer(DelayRefresh1, () =>
            {
                _bCmdRelai1.BackgroundColor = colorDesactive;
                return false;
            });
        }

        /// <summary>
        /// Override from BasePageFooter that does nothing itself except hand cleanup to the view
        /// model's cleanUp.
        /// </summary>
        public override void CleanupPage()
        {
            _viewmodel.cleanUp();
        }

        /// <summary>
        /// Sends the app back to the home page through MyAppNavigationPage.retourAccueil. Returning
        /// true tells Xamarin.Forms the press is handled, so the default back navigation does not
        /// also pop this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            m2000bt.Model.ObjetModifie.MyAppNavigationPage.retourAccueil();
            return true;
        }

        public void RaiseViewChanged(object sender, EventArgs arg)
     {
     }
    }
}
