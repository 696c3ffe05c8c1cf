/*
 * Builds the wizard step for configuring time ranges on the shared header-content-footer page
 * layout. An explanation text fills a 120-unit header, a FormConfigPlageHoraireVw form is the
 * content, and a 110-unit footer holds a display-mode picker above a validate button. The picker
 * and button bind to the step's view model, which is created last with this page's Navigation and
 * set as BindingContext. CleanupPage tears down the form's view model, then the form, then the
 * step's view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using m2000bt.ViewModel.Wizard;
using m2000bt.Model;
using m2000bt.UILib.Renderer.ButtonType;

using m2000bt.Model.Base;
using m2000bt.View._Base;
using m2000bt.View.FormulaireView;

namespace m2000bt.View.Wizard
{
    public class WizardConfigPlageHoraireVw : BasePageHeaderFooter
    {
        public WizardConfigPlageHoraireVwMdl _viewmodel;
        public FormConfigPlageHoraireVw _viewShow;
        
        public WizardConfigPlageHoraireVw()
        {
            //On utilise cela sinon le contenu ne s'affiche pas quand enleve xmax xmin 
            Content = Content;

            Title = FicLangue.S_ConfigurationPlageHoraire;
            var descriptionLayout = new StackLayout
                {
                Padding = new Thickness(10,5,10,10),
                Children={
                        new Label{
                            Text=FicLangue.WizardExplicationConfigPlagehoraire,
                            TextColor = Color.White,
                            FontSize=12,
                            HorizontalTextAlignment=TextAlignment.Start
                        },
                    }
                };

            // ItemsSource and SelectedIndex both bind to the view model, so the chosen mode
            // travels as a list index; SelectedIndex binds two-way by default, so picking a row
            // writes the index back.
            Picker modeAffichagePlage = new Picker()
            {
                BackgroundColor = Color.LightGray,
                Title = FicLangue.S_ModeAffichage,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.FromHex("#204474")
            };
            modeAffichagePlage.SetBinding(Picker.ItemsSourceProperty, "ListOptionAffichagePlageHoraire");
            modeAffichagePlage.SetBinding(Picker.SelectedIndexProperty, "ModeAffichagePlageHoraire");
            MyButtonGray submitButton = new MyButtonGray
            {
                Image = "ic_valid_blue_up.png",
                BackgroundColor = Color.DarkGray,
                Text = FicLangue.S_Valider,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Right, 0)
            };
            submitButton.setPathsImage("ic_valid_blue_up","ic_valid_blue_down");
            submitButton.SetBinding(Button.CommandProperty, "ValidCommand");
 
            // Two 45-unit rows plus 10 top and 10 bottom padding make 110, the height passed to
            // setFooterChildren.
            Grid footerLayout = new Grid { Padding = new Thickness(5, 10, 5, 10), HorizontalOptions = LayoutOptions.FillAndExpand };
            footerLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45, GridUnitType.Absolute) });
            footerLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45, GridUnitType.Absolute) });
            footerLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            footerLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            // Both controls span columns 0 to 2, so the two equal star columns act as one
            // full-width column.
            footerLayout.Children.Add(modeAffichagePlage, 0, 2, 0, 1);
            footerLayout.Children.Add(submitButton, 0, 2, 1, 2);

            _viewShow = new FormConfigPlageHoraireVw();

            setHeaderChildren(descriptionLayout,120);
            setContentChildren(_viewShow);
            setFooterChildren(footerLayout,110);

            // The view model receives this page's Navigation; the form keeps a separate view model
            // of its own, which CleanupPage reaches through _viewShow._viewmodel.
            _viewmodel = new WizardConfigPlageHoraireVwMdl(Navigation);
            BindingContext = _viewmodel; 
        }

        

        public override void CleanupPage()
        {
            _viewShow._viewmodel.cleanUp();
            _viewShow.cleanUp();
            _viewmodel.cleanUp();
            
        }
    }
}
