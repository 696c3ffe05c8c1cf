/*
 * Row template for the central list: a two-row grid with grey captions on the left and the bound
 * name and MAC address beside them. A signal value sits in a narrow third column of the first row.
 * The texts are bound by path to _nom, _addrMac and _valsignalpuissancestr on the row's item.
 */
using Xamarin.Forms;
using m2000bt.Model.Data.ListeCentrale;
using m2000bt.Model;

namespace m2000bt.View.MasterDetailConfiguration.Pages.HomePage.ListeCentrale
{
    public class MyCentralCell : ViewCell
    {
       
        public MyCentralCell()
        {
            // The caption and value columns split the width left after the fixed 40-unit signal
            // column in a 0.6 to 1 ratio. That is 0.6/1.6 = 37.5% for captions and 62.5% for
            // values, so 300 units left give 112.5 and 187.5.
            var _design = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F6F9FD"),
                Padding = new Thickness(10, 0, 10, 0),
                 
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = 25 },
                    new RowDefinition { Height = 25 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.6, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = 40 }
                }
            };


            //  Label légendes 

            var _nomkey = new Label
            {
                Text = FicLangue.NomString,
                TextColor = Color.Gray,
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };

            
                       

            var _mackey = new Label
            {
                Text = FicLangue.MacAddressString,
                TextColor = Color.Gray,
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };

            if(Device.RuntimePlatform == Device.iOS)
            {
                // On iOS the MAC caption becomes a single space while the value label stays bound;
                // the row keeps its fixed 25-unit height either way.
                _mackey.Text = " ";
            }

            //  Binding Label
            var _tiNom = new Label
            {

                TextColor = Color.FromHex("#204474"),
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            _tiNom.SetBinding(Label.TextProperty, "_nom");


            var _tiMac = new Label
            {

                TextColor = Color.FromHex("#806500"),
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            _tiMac.SetBinding(Label.TextProperty, "_addrMac");

            var _tigetsignal = new Label
            {

                TextColor = Color.FromHex("#806500"),
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                Text = "****"
            };
            // The "****" text stays until this binding resolves against a context and replaces it
            // with _valsignalpuissancestr.
            _tigetsignal.SetBinding(Label.TextProperty, "_valsignalpuissancestr");

           
            _design.Children.Add(_nomkey, 0, 1, 0, 1);
            _design.Children.Add(_tiNom, 1, 2, 0, 1);
            // The signal is placed only in row 0, so column 2 of row 1 stays empty.
            _design.Children.Add(_tigetsignal, 2, 3, 0, 1);
              
            _design.Children.Add(_mackey, 0, 1, 1, 2);
            _design.Children.Add(_tiMac, 1, 2, 1, 2);
            
            View = _design;

            // The ListView sets each row's item as BindingContext when it uses the cell, which
            // replaces this self-reference. The paths above then resolve against that item.
            this.BindingContext = this;
        }


        

    }
}
