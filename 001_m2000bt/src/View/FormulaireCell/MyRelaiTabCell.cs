/*
 * Builds a table cell that edits one relay. The cell is a six-row grid holding a bound title with
 * an enable switch, a mode picker, an hours/minutes/seconds delay row, a conditional-input switch
 * and two time-range pickers. The delay row is shown only while ModeRelai equals the third entry
 * of FicLangue.S_ModeRelais. The constructor and the ModeRelai change callback remove or reinsert
 * that row's two children, shift the later rows, and update _heightCell and the grid height; the
 * callback then raises IsModeRelaiChanged. The twelve tempo properties read and write the
 * per-relay hour/minute/second arrays on SimpleVwMdl. On every write they compare all four relays
 * against RelaisConf and broadcast the result through MessagingCenter.
 */
using m2000bt.Model;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.UILib.Control;
using m2000bt.UILib.Renderer.SwitchType;
using m2000bt.ViewModel._Base;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace m2000bt.View.FormulaireCell
{
    public class MyRelaiTabCell : ViewCell
    {

        private string _pRelayTimeVal;

        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create(nameof(TitleText), typeof(string), typeof(MyRelaiTabCell), default(string), BindingMode.TwoWay);
        /// <summary>
        /// Two-way, and bound to the mode picker's SelectedItem in the constructor, so picking a
        /// mode runs OnModeRelaiChanged, which adds or removes the delay row.
        /// </summary>
        public static readonly BindableProperty ModeRelaiProperty = BindableProperty.Create(nameof(ModeRelai), typeof(string), typeof(MyRelaiTabCell), default(string), BindingMode.TwoWay, propertyChanged: OnModeRelaiChanged);

        /// <summary>
        /// _layout is the cell's root grid. _layoutTempo holds the three delay pickers and their
        /// unit labels, and together with _labTempo it fills grid row 2. Keeping both in fields
        /// lets OnModeRelaiChanged add the same instances back after they were removed.
        /// </summary>
        Grid _layout;
        Grid _layoutTempo;
        Label _labTempo;

        public Picker _modeDropDownList;
        public MySwitch _ValidationSwitch;
        public Picker _bPlageHoraireNormale;
        public Picker _bPlageHoraireForce;

        public MySwitch _relaiEnableSwitch;

        /// <summary>
        /// Height the cell needs for its current layout: heightmax (283) with the delay row, or
        /// heightmax - 40 (243) without it. It is updated before IsModeRelaiChanged is raised, so a
        /// listener can read the new value.
        /// </summary>
        public int _heightCell;

        public Picker _tempoHH;
        public Picker _tempoMM;
        public Picker _tempoSS;

        /// <summary>
        /// Full height of the cell with all six rows; the 40-unit delay row is part of it.
        /// </summary>
        int heightmax;
        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }

        public string ModeRelai
        {
            get { return (string)GetValue(ModeRelaiProperty); }
            set { SetValue(ModeRelaiProperty, value); }
        }

        private int timespan_ecriture(int element, int index)
        {
            SimpleVwMdl.Relay1TmpInt[0] = 1;
            SimpleVwMdl.RelaisConf.ElementAt(0)._tempoRelais = new TimeSpan(0, 0, 0);
            return 1;
        }

        /// <summary>
        /// Rebuilds each of the four relays' delay from its hour, minute and second slots and
        /// compares it with that relay's stored _tempoRelais in RelaisConf. Any mismatch sends true
        /// on FormConfigRelayActiveSave, otherwise false, so a message goes out on every call.
        /// Example: Relay2TmpInt = {0, 1, 30} gives 00:01:30; if RelaisConf element 1 holds
        /// 00:01:00, true is sent even when the other three match. RelaisConf needs at least four
        /// entries, or ElementAt throws.
        /// </summary>
        private void teste_tempsRelays()
        {
            bool _change = false;

            for (int R = 0; R < 4; R++)
            {
                int _val1 = 0;
                int _val2 = 0;
                int _val3 = 0;
                switch (R)
                {
                    case 0:
                        _val1 = SimpleVwMdl.Relay1TmpInt[0];
                        _val2 = SimpleVwMdl.Relay1TmpInt[1];
                        _val3 = SimpleVwMdl.Relay1TmpInt[2];
                        break;
                    case 1:
                        _val1 = SimpleVwMdl.Relay2TmpInt[0];
                        _val2 = SimpleVwMdl.Relay2TmpInt[1];
                        _val3 = SimpleVwMdl.Relay2TmpInt[2];
                        break;
                    case 2:
                        _val1 = SimpleVwMdl.Relay3TmpInt[0];
                        _val2 = SimpleVwMdl.Relay3TmpInt[1];
                        _val3 = SimpleVwMdl.Relay3TmpInt[2];
                        break;
                    case 3:
                        _val1 = SimpleVwMdl.Relay4TmpInt[0];
                        _val2 = SimpleVwMdl.Relay4TmpInt[1];
                        _val3 = SimpleVwMdl.Relay4TmpInt[2];
                        break;
                }



                // The TimeSpan constructor carries overflow into the next unit, so 0, 90, 0 equals
                // 01:30:00 and only the total duration is compared.
                TimeSpan timespan = new TimeSpan(_val1, _val2, _val3);

                if (SimpleVwMdl.RelaisConf.ElementAt(R)._tempoRelais != timespan)
                {
                    _change = true;
                }

            }
            if (_change)
            {
                MessagingCenter.Send<object, bool>(this, "FormConfigRelayActiveSave", true);
            }
            else
            {
                MessagingCenter.Send<object, bool>(this, "FormConfigRelayActiveSave", false);
            }
        }

 


        /// <summary>
        /// Indices 0, 1 and 2 of each RelayNTmpInt array hold hours, minutes and seconds, matching
        /// the TimeSpan built in teste_tempsRelays. Every setter in this group writes its slot and
        /// then re-runs the comparison, so each change produces a fresh save-state message.
        /// </summary>
        public int HHTempRelay1Selected
        {
            get
            {
                return SimpleVwMdl.Relay1TmpInt[0];
            }
            set
            {
                SimpleVwMdl.Relay1TmpInt[0] = value;
                teste_tempsRelays();
            }
        }

        public int MMTempRelay1Selected
        {
            get
            {
                return SimpleVwMdl.Relay1TmpInt[1];
            }
            set
            {
                SimpleVwMdl.Relay1TmpInt[1] = value;
                teste_tempsRelays();
            }
        }

        public int SSTempRelay1Selected
        {
            get
            {
                return SimpleVwMdl.Relay1TmpInt[2];
            }
            set
            {
                SimpleVwMdl.Relay1TmpInt[2] = value;
                teste_tempsRelays();
            }
        }

        /// <summary>
        /// Same pattern for relay 2, which is compared with RelaisConf element 1; relays 3 and 4
        /// below map to elements 2 and 3.
        /// </summary>
        public int HHTempRelay2Selected
        {
            get
            {
                return SimpleVwMdl.Relay2TmpInt[0];
            }
            set
            {
                SimpleVwMdl.Relay2TmpInt[0] = value;
                teste_tempsRelays();
            }
        }

        public int MMTempRelay2Selected
        {
            get
            {
                return SimpleVwMdl.Relay2TmpInt[1];
            }
            set
            {
                SimpleVwMdl.Relay2TmpInt[1] = value;
                teste_tempsRelays();
            }
        }

        public int SSTempRelay2Selected
        {
            get
            {
                return SimpleVwMdl.Relay2TmpInt[2];
            }
            set
            {
                SimpleVwMdl.Relay2TmpInt[2] = value;
                teste_tempsRelays();
            }
        }

        public int HHTempRelay3Selected
        {
            get
            {
                return SimpleVwMdl.Relay3TmpInt[0];
            }
            set
            {
                SimpleVwMdl.Relay3TmpInt[0] = value;
                teste_tempsRelays();
            }
        }

        public int MMTempRelay3Selected
        {
            get
            {
                return SimpleVwMdl.Relay3TmpInt[1];
            }
            set
            {
                SimpleVwMdl.Relay3TmpInt[1] = value;
                teste_tempsRelays();
            }
        }

        public int SSTempRelay3Selected
        {
            get
            {
                return SimpleVwMdl.Relay3TmpInt[2];
            }
            set
            {
                SimpleVwMdl.Relay3TmpInt[2] = value;
                teste_tempsRelays();
            }
        }

        public int HHTempRelay4Selected
        {
            get
            {
                return SimpleVwMdl.Relay4TmpInt[0];
            }
            set
            {
                SimpleVwMdl.Relay4TmpInt[0] = value;
                teste_tempsRelays();
            }
        }

        public int MMTempRelay4Selected
        {
            get
            {
                return SimpleVwMdl.Relay4TmpInt[1];
            }
            set
            {
                SimpleVwMdl.Relay4TmpInt[1] = value;
                teste_tempsRelays();
            }
        }

        public int SSTempRelay4Selected
        {
            get
            {
                return SimpleVwMdl.Relay4TmpInt[2];
            }
            set
            {
                SimpleVwMdl.Relay4TmpInt[2] = value;
                teste_tempsRelays();
            }
        }

        public string RelayTimeVal
        {
            get
            {
                return _pRelayTimeVal;
            }
            set
            {
                _pRelayTimeVal = value;
            }
        }


        public IEnumerable<string> Modefoncrelai { get; private set; }

        public MyRelaiTabCell()
        {
            // Inner delay grid with one 60-unit row and six fixed-width columns that alternate a
            // picker and its unit label (h:, m:, s).
            _layoutTempo = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                Padding = new Thickness(10, 2, 10, 2),
                HeightRequest = 283,
                RowSpacing = 1,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(35, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(35, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(35, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) }
                }
            };

            // The hours list and the shared minutes/seconds list fill these pickers as plain
            // strings. Nothing in this class binds their selection to the tempo properties.
            _tempoHH = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, BindingContext = this, TextColor = Color.FromHex("#204474") };

            foreach (string labelName in FicLangue.S_RelayTempHH)
            {
                _tempoHH.Items.Add(labelName);
            }

            MyLabelAlignLeft dep = new MyLabelAlignLeft { Text = "h:", FontSize = 15 };

            _tempoMM = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, BindingContext = this, TextColor = Color.FromHex("#204474") };
            foreach (string labelName in FicLangue.S_RelayTempMMSS)
            {
                _tempoMM.Items.Add(labelName);
            }
            MyLabelAlignLeft dep2 = new MyLabelAlignLeft { Text = "m:", FontSize = 15 };

            _tempoSS = new Picker { VerticalOptions = LayoutOptions.CenterAndExpand, BindingContext = this, TextColor = Color.FromHex("#204474") };
            foreach (string labelName in FicLangue.S_RelayTempMMSS)
            {
                _tempoSS.Items.Add(labelName);
            }
            MyLabelAlignLeft dep3 = new MyLabelAlignLeft { Text = "s", FontSize = 15 };

            _layoutTempo.Children.Add(_tempoHH, 0, 1, 0, 1);
            _layoutTempo.Children.Add(dep, 1, 2, 0, 1);
            _layoutTempo.Children.Add(_tempoMM, 2, 3, 0, 1);
            _layoutTempo.Children.Add(dep2, 3, 4, 0, 1);
            _layoutTempo.Children.Add(_tempoSS, 4, 5, 0, 1);
            _layoutTempo.Children.Add(dep3, 5, 6, 0, 1);

            // Root grid with six absolute rows (title, mode, delay, conditional input, normal
            // range, forced range) and a 0.7:1 split between the label column and the control
            // column. The 40-unit third row is the delay row.
            _layout = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                Padding = new Thickness(10, 2, 10, 2),
                HeightRequest = 283,
                RowSpacing = 1,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(30, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(45, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(40, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(55, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(55, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(55, GridUnitType.Absolute) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.7, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            heightmax = 283;

            // The label text follows TitleText through a binding to this cell, so setting
            // TitleText after construction updates it.
            var titreRelai = new MyLabelAlignCenter { FontSize = 15, BindingContext = this };
            titreRelai.SetBinding(Label.TextProperty, nameof(TitleText));

            _relaiEnableSwitch = new MySwitch
            {
                _textON = FicLangue.S_Active,
                _textOFF = FicLangue.S_Desactive
            };

            var modeFonctionnement = new MyLabelAlignLeft { Text = FicLangue.RowModeEditPlageHoraires, FontSize = 15 };
          
            _modeDropDownList = new Picker {Title= FicLangue.S_ModedeFonctionnementduRelais, VerticalOptions = LayoutOptions.CenterAndExpand, BindingContext = this, TextColor = Color.FromHex("#204474") };

            foreach (string labelName in FicLangue.S_ModeRelais)
            {
                _modeDropDownList.Items.Add(labelName);
            }

            _modeDropDownList.SetBinding(Picker.SelectedItemProperty, nameof(ModeRelai));

            _labTempo = new MyLabelAlignLeft
            {
                Text = FicLangue.S_Temporisation,
                FontSize = 15,
            };

            var entreeConditionnelle = new MyLabelAlignLeft
            {
                Text = FicLangue.S_EntreeConditionnelle,
                FontSize = 15
            };

            // Starts untoggled; its on/off texts come from setTextsSwitch just below.
            _ValidationSwitch = new MySwitch
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsToggled = false
            };

            _ValidationSwitch.setTextsSwitch(FicLangue.S_Active, FicLangue.S_Desactive);

            var PlageOuvertureNormal = new MyLabelAlignLeft
            {
                Text = FicLangue.S_PlageHoraireGestionNormale,
                FontSize = 15
            };

            // This constructor gives the picker no items or binding. As a public field, it can be
            // filled by whoever builds the cell.
            _bPlageHoraireNormale = new Picker { Title= FicLangue.S_PlageHoraireGestionNormale, VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.FromHex("#204474")};


            var PlageOuvertureForce = new MyLabelAlignLeft
            {
                Text = FicLangue.S_PlageHoraireOuvertureForcee,
                FontSize = 15
            };

            _bPlageHoraireForce = new Picker { Title=FicLangue.S_PlageHoraireOuvertureForcee, VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.FromHex("#204474")  };

            _layout.Children.Add(titreRelai, 0, 1, 0, 1);
            _layout.Children.Add(_relaiEnableSwitch, 1, 2, 0, 1);

            _layout.Children.Add(modeFonctionnement, 0, 1, 1, 2);
            _layout.Children.Add(_modeDropDownList, 1, 2, 1, 2);

            _layout.Children.Add(_labTempo, 0, 1, 2, 3);
            _layout.Children.Add(_layoutTempo, 1, 2, 2, 3);

            _layout.Children.Add(entreeConditionnelle, 0, 1, 3, 4);
            _layout.Children.Add(_ValidationSwitch, 1, 2, 3, 4);

            _layout.Children.Add(PlageOuvertureNormal, 0, 1, 4, 5);
            _layout.Children.Add(_bPlageHoraireNormale, 1, 2, 4, 5);

            _layout.Children.Add(PlageOuvertureForce, 0, 1, 5, 6);
            _layout.Children.Add(_bPlageHoraireForce, 1, 2, 5, 6);

            // At construction ModeRelai still holds its default value. Unless that value equals
            // the third mode, the delay row is removed at once and the cell starts at 243.
            if (ModeRelai != FicLangue.S_ModeRelais[2])
            {
                var childlist = _layout.Children.ToList();
                // Twelve children are added above, so this guard does not trip here.
                if(childlist.Count < 9)
                {
                    return;
                }
                var rowToDelete = 2;
                // The query runs over the childlist snapshot, not over _layout.Children, so
                // removing children inside the loop does not disturb the enumeration. The two
                // removed views keep row 2, so the next query does not shift them.
                var childrentoDelete = childlist.Where(child => Grid.GetRow(child) == rowToDelete);
                foreach (var child in childrentoDelete)
                {
                    _layout.Children.Remove(child);
                }

                var childToSetRow = childlist.Where(child => Grid.GetRow(child) > rowToDelete);
                foreach (var child in childToSetRow)
                {
                    Grid.SetRow(child, Grid.GetRow(child) - 1);
                    // Set on each pass, always to the same value: 283 - 40 = 243.
                    _layout.HeightRequest = heightmax - 40;
                }
                _heightCell = heightmax - 40;
            }
            else
            {
                _heightCell = heightmax;
            }
            View = _layout;
        }

        public event EventHandler IsModeRelaiChanged;

        /// <summary>
        /// Runs on every ModeRelai change. Leaving the third mode collapses the delay row; entering
        /// it moves rows 2 and below down by one and reinserts _labTempo and _layoutTempo at row 2.
        /// Listeners are notified last, once _heightCell already holds the new height.
        /// </summary>
        static void OnModeRelaiChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MyRelaiTabCell tabcell = bindable as MyRelaiTabCell;
            if (newValue as string != FicLangue.S_ModeRelais[2])
            {
                var childlist = tabcell._layout.Children.ToList();
                // The grid holds 12 children with the delay row and 10 without it. The < 11 check
                // prevents a second collapse when the row is already gone, for example when
                // switching between two modes that both lack it.
                if (childlist.Count < 11)
                {
                    return;
                }
                var rowToDelete = 2;
                var childrentoDelete = childlist.Where(child => Grid.GetRow(child) == rowToDelete);
                foreach (var child in childrentoDelete)
                {
                    tabcell._layout.Children.Remove(child);
                }

                var childToSetRow = childlist.Where(child => Grid.GetRow(child) > rowToDelete);
                foreach (var child in childToSetRow)
                {
                    Grid.SetRow(child, Grid.GetRow(child) - 1);
                    tabcell._layout.HeightRequest = tabcell.heightmax - 40;
                }

                tabcell._heightCell = tabcell.heightmax - 40;

            }
            else
            {
                // Frees row 2 by moving every child at row 2 or later down one. For example, in a
                // collapsed cell the forced-range picker goes from row 4 back to row 5.
                int rowToModif = 2;
                var childrentoModif = tabcell._layout.Children.ToList().Where(child => Grid.GetRow(child) >= rowToModif);
                foreach (var child in childrentoModif)
                {
                    Grid.SetRow(child, Grid.GetRow(child) + 1);
                    tabcell._layout.HeightRequest = tabcell.heightmax;
                }
                tabcell._layout.Children.Add(tabcell._labTempo, 0, 1, 2, 3);
                tabcell._layout.Children.Add(tabcell._layoutTempo, 1, 2, 2, 3);

                tabcell._heightCell = tabcell.heightmax;
            }
            // Skipped when the collapse guard above returns early.
            if (tabcell.IsModeRelaiChanged != null)
            {
                tabcell.IsModeRelaiChanged.Invoke(tabcell, new EventArgs());
            }

        }
    }
}
