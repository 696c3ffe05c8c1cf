/*
 * Builds a Xamarin.Forms view with a column of relay command buttons and a row of navigation
 * buttons, all driven by a CommandesSlimPlusVwMdl view model. The constructor builds two grids
 * stacked in one StackLayout and binds each control's image, text, command or enabled state to a
 * named view model property. It then makes the view model the BindingContext. Relay buttons 1 to 4
 * also get click handlers that show a "down" image for DelayRefresh1 using a one-shot device
 * timer. Their bound commands run on their own, apart from that image swap.
 */
using System;
using Xamarin.Forms;
using m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale;
using m2000bt.UILib.Control;
using m2000bt.UILib.Renderer.ButtonType;
using m2000bt.Model;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale
{
	public class CommandesSlimPlusVw : ContentView

	{
		StackLayout _layout;
		/// <summary>
		/// _layoutFooter holds the serial label and the six relay buttons; _layoutFooter2 holds
		/// previous, search and next in its first row.
		/// </summary>
		Grid _layoutFooter, _layoutFooter2;
		/// <summary>
		/// _bCmdRelai0 gets its image only from the Relai0Status binding and has no command bound.
		/// </summary>
		Button _bCmdRelai0;
		Button _bCmdRelai1;
		Button _bCmdRelai2;
		Button _bCmdRelai3;
		Button _bCmdRelai4;
		Button _bCmdRelai5;
		MyLabelAlignCenter _labelID;

		MyButtonGray _btConM2000, _btPrev, _btNext;


        CommandesSlimPlusVwMdl _viewmodel;
        /// <summary>
        /// Two seconds: how long a pressed relay button keeps its "down" image.
        /// </summary>
        TimeSpan DelayRefresh1 = new TimeSpan(0, 0, 2);

    

		public CommandesSlimPlusVw()
		{
            _layout = new StackLayout
			{
				Padding = new Thickness(0, 20, 0, 0),
				BackgroundColor = Color.FromHex("#204474"),
				VerticalOptions = LayoutOptions.FillAndExpand,
				Spacing = 5
			};
			// Every control spans all four 50-unit columns, so the seven absolute row heights
			// alone set each control's height.
			_layoutFooter = new Grid
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#204474"),
				RowSpacing = 2,
				ColumnSpacing = 5,
				Padding = new Thickness(5, 10, 5, 15),
				RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) },
						new RowDefinition { Height = new GridLength(49, GridUnitType.Absolute) },
						new RowDefinition { Height = new GridLength(55, GridUnitType.Absolute) },
						new RowDefinition {Height = new GridLength(55, GridUnitType.Absolute)},
						new RowDefinition { Height = new GridLength(42, GridUnitType.Absolute) },
						new RowDefinition { Height = new GridLength(42, GridUnitType.Absolute) },
						new RowDefinition { Height = new GridLength(92, GridUnitType.Absolute) },
					},
				ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) },
						new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) },
						new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) },
						new ColumnDefinition { Width = new GridLength(50, GridUnitType.Absolute) },
					}
			};
			// Only row 0 gets children; the Star middle column gives the search button whatever
			// width the two 70-unit side columns leave.
			_layoutFooter2 = new Grid
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#204474"),
				RowSpacing = 2,
				ColumnSpacing = 5,
				Padding = new Thickness(5, 10, 5, 15),
				RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(70, GridUnitType.Absolute) },
						new RowDefinition { Height = new GridLength(70, GridUnitType.Absolute) },
					},
				ColumnDefinitions =
					{
						new ColumnDefinition { Width = new GridLength(70, GridUnitType.Absolute) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
						new ColumnDefinition { Width = new GridLength(70, GridUnitType.Absolute) },
					}
			};

			_labelID = new MyLabelAlignCenter
			{
				TextColor = Color.LightGray,
			};
			// Like every binding here, this path resolves only once BindingContext is set at the
			// end of the constructor.
			_labelID.SetBinding(Label.TextProperty, "labelNumSerie");

			_bCmdRelai0 = new Button
			{
				BackgroundColor = Color.FromHex("#204474"),
				HorizontalOptions = LayoutOptions.Center,
				WidthRequest = App.ScreenWidth80percent
			};
			_bCmdRelai0.SetBinding(Button.ImageProperty, "Relai0Status");
			_bCmdRelai1 = new Button
			{
				Image = "SlimPlus01.png",
				BackgroundColor = Color.FromHex("#204474"),
				HorizontalOptions = LayoutOptions.Center,
				WidthRequest = App.ScreenWidth80percent
			};
			_bCmdRelai1.SetBinding(Button.CommandProperty, "ActiveRelai1Command");
			_bCmdRelai2 = new Button
			{
				Image = "SlimPlus02.png",
				BackgroundColor = Color.FromHex("#204474"),
				HorizontalOptions = LayoutOptions.Center,
				WidthRequest = App.ScreenWidth80percent
			};
			_bCmdRelai2.SetBinding(Button.CommandProperty, "ActiveRelai2Command");
			_bCmdRelai3 = new Button
			{
				Image = "SlimPlus03.png",
				BackgroundColor = Color.FromHex("#204474"),
				HorizontalOptions = LayoutOptions.Center,
				WidthRequest = App.ScreenWidth80percent
			};
			_bCmdRelai3.SetBinding(Button.CommandProperty, "ActiveRelai3Command");
			_bCmdRelai4 = new Button
			{
				Image = "SlimPlus04.png",
				BackgroundColor = Color.FromHex("#204474"),
				HorizontalOptions = LayoutOptions.Center,
				WidthRequest = App.ScreenWidth80percent
			};
			_bCmdRelai4.SetBinding(Button.CommandProperty, "ActiveRelai4Command");
			_bCmdRelai5 = new Button
			{
				Image = "SlimPlus05.png",
				BackgroundColor = Color.FromHex("#204474"),
				HorizontalOptions = LayoutOptions.Center,
				WidthRequest = App.ScreenWidth80percent
			};
			// The sixth button is bound to ReglageUserCommand and gets no Clicked handler, so its
			// image never switches to a pressed state.
			_bCmdRelai5.SetBinding(Button.CommandProperty, "ReglageUserCommand");

			_btNext = new MyButtonGray
			{
				Image = "ic_suivant_blue_up.png",
				HorizontalOptions = LayoutOptions.Center,
				WidthRequest = App.ScreenWidth80percent,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			// Takes the up and down image names without the .png extension used in Image above.
			_btNext.setPathsImage("ic_suivant_blue_up", "ic_suivant_blue_down");
			_btNext.SetBinding(Button.CommandProperty, "SuivantUserCommand");
			_btPrev = new MyButtonGray
			{
				Image = "ic_precedent_blue_up.png",
				HorizontalOptions = LayoutOptions.Center,
				WidthRequest = App.ScreenWidth80percent,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			_btPrev.setPathsImage("ic_precedent_blue_up", "ic_precedent_blue_down");
			_btPrev.SetBinding(Button.CommandProperty, "PrecedentUserCommand");
			// This starting text is replaced by the RefreshM2000BTName binding once the view model
			// becomes the BindingContext.
			_btConM2000 = new MyButtonGray
			{
				Text = FicLangue.S_Recherche + " M2000BT",
				HorizontalOptions = LayoutOptions.Center,
				WidthRequest = App.ScreenWidth80percent,
				VerticalOptions = LayoutOptions.FillAndExpand,
			};
			_btConM2000.SetBinding(Button.CommandProperty, "RefreshListDataCommand");
			_btConM2000.SetBinding(Button.TextProperty, "RefreshM2000BTName");
			_btConM2000.SetBinding(Button.IsEnabledProperty, "isRefreshM2000BTenable");





			//affectation au layout de l'ihm
			_layoutFooter.Children.Add(_labelID, 0, 4, 0, 1);
			// Children.Add(view, left, right, top, bottom) uses exclusive right and bottom
			// indexes, so 0, 4, 1, 2 covers columns 0 to 3 of row 1 only.
			_layoutFooter.Children.Add(_bCmdRelai0, 0, 4, 1, 2);
			_layoutFooter.Children.Add(_bCmdRelai1, 0, 4, 2, 3);
			_layoutFooter.Children.Add(_bCmdRelai2, 0, 4, 3, 4);
			_layoutFooter.Children.Add(_bCmdRelai3, 0, 4, 4, 5);
			_layoutFooter.Children.Add(_bCmdRelai4, 0, 4, 5, 6);
			_layoutFooter.Children.Add(_bCmdRelai5, 0, 4, 6, 7);

			_layoutFooter2.Children.Add(_btPrev, 0, 1, 0, 1);
			_layoutFooter2.Children.Add(_btConM2000, 1, 2, 0, 1);
			_layoutFooter2.Children.Add(_btNext, 2, 3, 0, 1);

			//affectation du layout à la page
			_layout.Children.Add(_layoutFooter);
			_layout.Children.Add(_layoutFooter2);

            Content = _layout;

            // The view model receives this view's Navigation so its commands can move between
            // pages.
            _viewmodel = new CommandesSlimPlusVwMdl(this.Navigation);


			// These handlers run alongside the bound Command on the same click; they change only
			// the button image.
			_bCmdRelai0.Clicked += _bCmdRelai0_Clicked;
			_bCmdRelai1.Clicked += _bCmdRelai1_Clicked;
			_bCmdRelai2.Clicked += _bCmdRelai2_Clicked;
			_bCmdRelai3.Clicked += _bCmdRelai3_Clicked;
			_bCmdRelai4.Clicked += _bCmdRelai4_Clicked;


			// Set last, so every binding declared above is resolved against the view model in one
			// pass.
			this.BindingContext = _viewmodel;
		}
		/// <summary>
		/// Empty on purpose in effect: button 0's look comes only from the Relai0Status binding.
		/// </summary>
		void _bCmdRelai0_Clicked(object sender, EventArgs e)
		{
		}

		void _bCmdRelai1_Clicked(object sender, EventArgs e)
		{
			_bCmdRelai1.Image = "SlimPlus01down.png";
			// Returning false makes Device.StartTimer run the callback once. Each click starts its
			// own timer, so clicks at 0 s and 1 s restore the image at 2 s, while the second timer
			// keeps it up until 3 s.
			Device.StartTimer(DelayRefresh1, () =>
			{
				_bCmdRelai1.Image = "SlimPlus01.png";
				return false;
			});
		}
		void _bCmdRelai2_Clicked(object sender, EventArgs e)
		{
			_bCmdRelai2.Image = "SlimPlus02down.png";
			Device.StartTimer(DelayRefresh1, () =>
			{
				_bCmdRelai2.Image = "SlimPlus02.png";
				return false;
			});
		}
		void _bCmdRelai3_Clicked(object sender, EventArgs e)
		{
			_bCmdRelai3.Image = "SlimPlus03down.png";
			Device.StartTimer(DelayRefresh1, () =>
			{
				_bCmdRelai3.Image = "SlimPlus03.png";
				return false;
			});
		}

		/// <summary>
		/// Same press feedback as buttons 1 to 3, with this button's own image pair.
		/// </summary>
		void _bCmdRelai4_Clicked(object sender, EventArgs e)
		{
			_bCmdRelai4.Image = "SlimPlus04down.png";
			Device.StartTimer(DelayRefresh1, () =>
			{
				_bCmdRelai4.Image = "SlimPlus04.png";
				return false;
			});
		}


			

        /// <summary>
        /// Has an event-handler signature but an empty body, so subscribing it changes nothing.
        /// </summary>
        public void RaiseViewChanged(Object sender, EventArgs arg)
        {

        }
	}
}
