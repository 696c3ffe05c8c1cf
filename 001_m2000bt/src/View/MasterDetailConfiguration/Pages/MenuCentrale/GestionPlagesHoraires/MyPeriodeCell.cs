/*
 * Provides a list cell for a period. Its first row shows a title and an on/off switch. Its second
 * row, with start and end labels and date pickers, is present only while PeriodeEnable is the
 * string "True". Changing PeriodeEnable runs onEnablePeriodeChanged, which adds or removes the
 * second-row controls, sets the grid's HeightRequest and the public _heightCell to 102 or 52, then
 * raises IsEnablePeriodeChanged. The switch, pickers and labels are public fields, reachable from
 * outside the cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using m2000bt.Model;
using m2000bt.UILib.Control;
using m2000bt.UILib.Renderer.SwitchType;
using Xamarin.Forms;

namespace m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires
{
    public class MyPeriodeCell : ViewCell
    {

        #region property

        public static readonly BindableProperty TitleTextProperty =
BindableProperty.Create("TitleText", typeof(string), typeof(MyPeriodeCell), null);

        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }


        /// <summary>
        /// String-typed and compared with the literal "True", so "true", "False" or null all count
        /// as disabled. Bindable property change callbacks fire only when the value actually
        /// changes.
        /// </summary>
        public static readonly BindableProperty PeriodeEnableProperty =
BindableProperty.Create("PeriodeEnable", typeof(string), typeof(MyPeriodeCell), null, BindingMode.OneWay, null, onEnablePeriodeChanged);

        public string PeriodeEnable
        {
            get { return (string)GetValue(PeriodeEnableProperty); }
            set { SetValue(PeriodeEnableProperty, value); }
        }

        #endregion property

        Grid _layout;
        public DatePicker _dateDebut;
        public DatePicker _dateFin;

        public MySwitch _isPeriodeEnable;

        public MyLabelAlignLeft _labdebut;
        public MyLabelAlignLeft _labfin;

        /// <summary>
        /// Holds 0 until the first PeriodeEnable change, then 102 when expanded or 52 when
        /// collapsed.
        /// </summary>
        public int _heightCell;
        int heightmax;
        public MyPeriodeCell()
        {

            // The grid starts at the collapsed height of 52, even though it defines two 50-unit
            // rows.
            _layout = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                Padding = new Thickness(10, 2, 10, 2),
                HeightRequest = 52,
                RowSpacing = 1

            };
            _layout.RowDefinitions.Add(
          new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });

            _layout.RowDefinitions.Add(
                 new RowDefinition { Height = new GridLength(50, GridUnitType.Absolute) });


            _layout.ColumnDefinitions.Add(
            new ColumnDefinition { Width = new GridLength(0.35, GridUnitType.Star) });

            _layout.ColumnDefinitions.Add(
            new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star) });

            _layout.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(0.6, GridUnitType.Star) });

            _layout.ColumnDefinitions.Add(
                new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });

            _layout.ColumnDefinitions.Add(
                 new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });


            // The collapsed height 52 plus one 50-unit second row gives 102 when expanded.
            heightmax = 52 + 50;

            MyLabelAlignCenter _label = new MyLabelAlignCenter()
            {
                FontSize = 15,
                BindingContext = this,
            };
            _label.SetBinding(MyLabelAlignCenter.TextProperty, "TitleText");


            _isPeriodeEnable = new MySwitch()
            {
                _textON = FicLangue.S_Active,
                _textOFF = FicLangue.S_Desactive
            };


            _labdebut = new MyLabelAlignLeft()
            {
                TextColor = Color.Gray,
                Text = FicLangue.S_Question43,
                FontSize = 15,
            };

            _dateDebut = new DatePicker();

            _labfin = new MyLabelAlignLeft()
            {
                TextColor = Color.Gray,
                Text = FicLangue.S_Question44,
                FontSize = 15,
            };

            _dateFin = new DatePicker();
            // Only the two first-row controls are attached here. The second-row controls are
            // created but stay detached until PeriodeEnable becomes "True".
            _layout.Children.Add(_label, 0, 2, 0, 1);

            _layout.Children.Add(_isPeriodeEnable, 2, 5, 0, 1);

            View = _layout;
        }

        public event EventHandler IsEnablePeriodeChanged;
        static void onEnablePeriodeChanged(BindableObject bindable, object oldValue, object newValue)
        {

            MyPeriodeCell me = bindable as MyPeriodeCell;
            // Every value other than exactly "True", including null, takes the collapse path.
            if ((string)newValue != "True")
            {
                // Works on a copy so that removing children inside the loop does not change the
                // collection being enumerated.
                var children = me._layout.Children.ToList();
                // Collapsed holds 2 children and expanded holds 6. Fewer than 6 means there is
                // nothing to remove, and the early return also skips raising the event.
                if (children.Count < 6)
                    return;


                int row = 1;

                foreach (Xamarin.Forms.View view in children
                        .Where(child => Grid.GetRow(child) == row))
                {
                    me._layout.Children.Remove(view);
                }
                // 102 - 50 = 52, the collapsed height.
                me._layout.HeightRequest = me.heightmax - 50;
                me._heightCell = me.heightmax - 50;
            }
            else
            {
                // Second row: start label in column 0, start picker across columns 1 and 2, end
                // label in column 3, end picker in column 4.
                me._layout.Children.Add(me._labdebut, 0, 1, 1, 2);
                me._layout.Children.Add(me._dateDebut, 1, 3, 1, 2);
                me._layout.Children.Add(me._labfin, 3, 4, 1, 2);
                me._layout.Children.Add(me._dateFin, 4, 5, 1, 2);
                me._heightCell = me.heightmax;
                me._layout.HeightRequest = me.heightmax;
            }

            // Raised after either branch has set the new height, so handlers can read the updated
            // _heightCell.
            if (me.IsEnablePeriodeChanged != null)
            {
                me.IsEnablePeriodeChanged(me, new EventArgs());
            }
        }

    }
}
