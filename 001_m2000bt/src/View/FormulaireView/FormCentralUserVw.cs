/*
 * Builds a one-section form for a user record. It has seven rows, each a FormulaireCell.MyTabCell
 * wrapping an input control whose value is bound by property name to a FormCentralUserVwMdl. The
 * constructor declares every binding first, while there is no source yet. It then creates the view
 * model and sets it as BindingContext, and only then do the paths resolve. The modeRecherche
 * argument is read only to decide whether the user number can be typed in. The view model
 * properties decide whether the expiry date and anti-passback rows are shown or enabled.
 */
using m2000bt.ViewModel.FormulaireView;
using Xamarin.Forms;
using m2000bt.Model.Converters;
using m2000bt.Model.ObjetModifie;
using m2000bt.UILib.Renderer.SwitchType;
using static m2000bt.Model.Constantes.CentralUser_Cst;

namespace m2000bt.View.FormulaireView
{
	public class FormCentralUserVw : ContentView
	{


        /// <summary>
        /// Public so other code holding the view can reach the view model behind its bindings; it
        /// stays null until the end of the constructor.
        /// </summary>
        public FormCentralUserVwMdl _viewmodel;
        TableSection _tabsecUser;
        TableView _tabviewUser;
        public   FormCentralUserVw (SearchMode modeRecherche)
        {
            
            Content = Content;

          
           
            // Uneven rows let each cell take the height its own control needs instead of one
            // shared row height.
            _tabviewUser = new TableView { Intent = TableIntent.Form, BackgroundColor = Color.FromHex("#F6F9FD"),HasUnevenRows = true };
            
            TableRoot _tableroot = new TableRoot();
            _tabviewUser.Root = _tableroot;

            _tabsecUser = new TableSection(Model.FicLangue.TabSecUsersTitre);

            
            
            // The numeric keyboard only changes the input keys; Entry.Text is still a string when
            // it reaches NumeroUser.
            FormulaireCell.MyTabCell _tcsnumuser = new FormulaireCell.MyTabCell(new Entry { Keyboard = Keyboard.Numeric});
            _tcsnumuser.EntreeFormulaire.SetBinding(Entry.TextProperty, "NumeroUser");
            
            

            // Only SearchMode.AUTRE makes the number editable; every other mode still displays the
            // bound NumeroUser but blocks typing.
            if(modeRecherche == SearchMode.AUTRE)
                _tcsnumuser.EntreeFormulaire.IsEnabled = true;
            else
                _tcsnumuser.EntreeFormulaire.IsEnabled = false;

            _tcsnumuser.SetValue(FormulaireCell.MyTabCell.TitleTextProperty, Model.FicLangue.S_Question28);

            FormulaireCell.MyTabCell _tcsnomuser = new FormulaireCell.MyTabCell(new Entry());
            _tcsnomuser.EntreeFormulaire.SetBinding(Entry.TextProperty, "NomUser");
            _tcsnomuser.EntreeFormulaire.IsEnabled = true;
            _tcsnomuser.SetValue(FormulaireCell.MyTabCell.TitleTextProperty, Model.FicLangue.S_Question29);

            FormulaireCell.MyTabCell _tcsprenomuser = new FormulaireCell.MyTabCell(new Entry());
            _tcsprenomuser.EntreeFormulaire.SetBinding(Entry.TextProperty, "PrenomUser");
            _tcsprenomuser.EntreeFormulaire.IsEnabled = true;
            _tcsprenomuser.SetValue(FormulaireCell.MyTabCell.TitleTextProperty, Model.FicLangue.S_Question30);


            FormulaireCell.MyTabCell _tcsnumgroupuser = new FormulaireCell.MyTabCell(
                       
                    new Picker{
                       
                        Title = Model.FicLangue.S_GroupeDeLUtilisateur,
                        VerticalOptions =  LayoutOptions.CenterAndExpand,                      
                        TextColor = Color.FromHex("#204474")
                       
                        });
            // Picker items come from ListGroupsUser, and the picker shows a selection only when
            // the selected item is one of those items.
            _tcsnumgroupuser.EntreeFormulaire.SetBinding(Picker.ItemsSourceProperty, "ListGroupsUser");
            // The selection is not stored as is: GroupStringToNumWord converts between the picker
            // item and NumGroupUser. A change to the item format in ListGroupsUser therefore has
            // to be matched in that converter.
            _tcsnumgroupuser.EntreeFormulaire.SetBinding(Picker.SelectedItemProperty, new Binding("NumGroupUser", converter: new GroupStringToNumWord()));


            _tcsnumgroupuser.EntreeFormulaire.IsEnabled = true;
            _tcsnumgroupuser.SetValue(FormulaireCell.MyTabCell.TitleTextProperty, Model.FicLangue.S_Question31);

            FormulaireCell.MyTabCell _tcsdateexpirationuser = new FormulaireCell.MyTabCell(new DatePicker());
            _tcsdateexpirationuser.EntreeFormulaire.SetBinding(DatePicker.DateProperty, "DateFinValiditeUser");
            // Whether the date can be edited follows IsDatePermanent and whether it is shown
            // follows IsVisibleDatePermanent, so the view model controls both.
            _tcsdateexpirationuser.EntreeFormulaire.SetBinding(IsEnabledProperty, "IsDatePermanent");
            _tcsdateexpirationuser.EntreeFormulaire.SetBinding(IsVisibleProperty, "IsVisibleDatePermanent");

            _tcsdateexpirationuser.SetValue(FormulaireCell.MyTabCell.TitleTextProperty, Model.FicLangue.S_Question32);
            _tcsdateexpirationuser.EntreeFormulaire.IsEnabled = true;

            FormulaireCell.MyTabCell _tcspermanentuser = new FormulaireCell.MyTabCell(new MySwitch { HorizontalOptions = LayoutOptions.Center });
            // Switch.IsToggled binds two-way by default, so toggling writes IsPermanent back into
            // the view model.
            _tcspermanentuser.EntreeFormulaire.SetBinding(Switch.IsToggledProperty, "IsPermanent");
            _tcspermanentuser.EntreeFormulaire.IsEnabled = true;
            _tcspermanentuser.SetValue(FormulaireCell.MyTabCell.TitleTextProperty, Model.FicLangue.S_Question33);



            FormulaireCell.MyTabCell _tcsantipassback = new FormulaireCell.MyTabCell(new Entry());
            _tcsantipassback.EntreeFormulaire.SetBinding(Entry.TextProperty, "textantipassbackUser");
          
            // The anti-passback text is display only, and the row is visible only while
            // IsVisibleAntipassbackUser is true.
            _tcsantipassback.EntreeFormulaire.IsEnabled = false;
            _tcsantipassback.SetValue(FormulaireCell.MyTabCell.TitleTextProperty, Model.FicLangue.S_Question64);
            _tcsantipassback.EntreeFormulaire.SetBinding(IsVisibleProperty, "IsVisibleAntipassbackUser");

        

            // Rows appear in the order they are added, not the order they were built: the
            // permanent switch comes before the expiry date.
            _tabsecUser.Add(_tcsnumuser );
            _tabsecUser.Add(_tcsnomuser);
            _tabsecUser.Add(_tcsprenomuser);
            _tabsecUser.Add(_tcsnumgroupuser);
            _tabsecUser.Add(_tcspermanentuser);
            _tabsecUser.Add(_tcsdateexpirationuser);
            _tabsecUser.Add(_tcsantipassback);

            _tableroot.Add(_tabsecUser);

            // The whole table has a fixed height of 500, so extra rows scroll inside the TableView
            // instead of making the view taller.
            _tabviewUser.HeightRequest = 500;

            Content = 	_tabviewUser;



            // The view model is created only after all bindings are declared. Assigning it as
            // BindingContext on the next step is what makes every path above resolve.
            _viewmodel = new FormCentralUserVwMdl();

            this.BindingContext = _viewmodel;
        }
    }
}
