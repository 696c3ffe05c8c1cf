/*
 * Builds one menu list whose height, items and visibility are bound one-way to its own
 * MenuListVwMdl, which becomes the list's BindingContext at the end. Each item is drawn by a
 * MyMenuCell showing its _title and _imageSource. The group header comes from a MyMenuHeaderCell
 * template whose click command is the view model's GroupClickCommand. When the view model raises
 * isNameChanged, MenuNameChanged writes the new NomMenu into that template and reassigns
 * HeaderTemplate, so the list builds its header with the new title.
 */
using System;
using Xamarin.Forms;
using m2000bt.ViewModel.MasterDetailConfiguration;

namespace m2000bt.View.MasterDetailConfiguration
{
    public class MenuListVw : ListView
    {   
        public DataTemplate _cellGroup;
        public MenuListVwMdl _viewModel;

        public MenuListVw()
        {

            HasUnevenRows = true;

            Header = "";
            SetBinding(HeightRequestProperty, new Binding("HeightRequest", BindingMode.OneWay));
            IsPullToRefreshEnabled = false;
            SeparatorColor = Color.FromHex("#813100");
            SetBinding(ItemsSourceProperty, new Binding("ItemsSources", BindingMode.OneWay));
            VerticalOptions = LayoutOptions.Start;
            BackgroundColor = Color.Transparent;
            SetBinding(IsVisibleProperty, new Binding("MenuIsVisible", BindingMode.OneWay));

            var cellTemplate = new DataTemplate(typeof(MyMenuCell));
            cellTemplate.SetBinding(TextCell.TextProperty, "_title");
            cellTemplate.SetBinding(ImageCell.ImageSourceProperty, "_imageSource");
            ItemTemplate = cellTemplate;
            
            _viewModel = new MenuListVwMdl();

            _cellGroup = new DataTemplate(typeof(MyMenuHeaderCell));

            _cellGroup.CreateContent();


            // A value set on a DataTemplate is applied to every cell the template creates, so each
            // header built from _cellGroup receives this command.
            _cellGroup.SetValue(MyMenuHeaderCell.EnableMenusCommandproperty, _viewModel.GroupClickCommand);

            _viewModel.isNameChanged += MenuNameChanged;//caution: cannot use lambda, because lambda has delegate dynamique, unsubscribe difficile;

            BindingContext = _viewModel;
        }
         
        public void MenuNameChanged(object sender,EventArgs ev)
        {
            MenuListVwMdl vm = sender as MenuListVwMdl;
            _cellGroup.SetValue(MyMenuHeaderCell.TitleTextproperty, vm.NomMenu);
            HeaderTemplate = _cellGroup;
        }
    }
}
